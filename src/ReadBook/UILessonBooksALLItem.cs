/*
 * Fills one "all courses" list item from a BookPlan: the class time range, book and course IDs,
 * name and cover image. A click opens the lesson detail window. SetContent always stores its
 * arguments but fills the item only when both the plan and the detail parameter are non-null.
 */
using UnityEngine;
using UnityEngine.UI;

using SolreLor;
namespace ReadBook
{
    /// <summary>
    /// 课本课程 列表 全部课程的item
    /// </summary>
    public class UILessonBooksALLItem : global::SolreLor.WObject
    {
        private BookPlan mBookPlan;
        private string mLastSelectedCourseIDIndex;
        private LessonDetailParam mDetailParam;

        protected override void InitUI()
        {
            base.InitUI();
        }

        public void SetContent(BookPlan bookPlan, string lastSelectedCourseIDIndex, LessonDetailParam detailParam)
        {
            mBookPlan = bookPlan;
            mLastSelectedCourseIDIndex = lastSelectedCourseIDIndex;
            mDetailParam = detailParam;
            if (mBookPlan == null || mDetailParam == null)
            {
                return;
            }
            UpdateUI();

        }

        private void UpdateUI()
        {
            transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The click reads the book ID back from the BookID label set below, so int.Parse
                // throws if the plan's ID is not an integer.
                EnteringStage(mLastSelectedCourseIDIndex, int.Parse(CanvasManager.FindGameObj<Text>(transform, "BookID").text));
            });
            var bookid = mBookPlan.ID;
            if (mBookPlan.EndTime != "" && mBookPlan.GoTime != "")
            {
                // The label shows the GoTime-derived value first, then the EndTime one, as
                // "start-end". The label changes only when both times are non-empty and both
                // conversions are non-null.
                var headhms = Utils.TimeLateRoot(mBookPlan.EndTime);
                var endhms = Utils.TimeLateRoot(mBookPlan.GoTime);
                if (endhms != null && headhms != null)
                {
                    CanvasManager.FindGameObj<Text>(transform, "ClassTime").text = endhms + "-" + headhms;
                }

            }
            CanvasManager.FindGameObj<Text>(transform, "BookID").text = bookid;
            CanvasManager.FindGameObj<Text>(transform, "CourseId").text = mLastSelectedCourseIDIndex;
            CanvasManager.FindGameObj<Text>(transform, "bookname").text = mBookPlan.Name;
            RawImage bookcover = CanvasManager.FindGameObj<RawImage>(transform, "bookcover");

            // A failed download is only logged, and the cover keeps its previous texture.
            SolreLor.TSingleton<SolreLor.RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(mBookPlan.FengMianImg), (u, texture) =>
            {
                bookcover.texture = texture;
            },
            null,
            (result) =>
            {
                LogUtils.Log("下载图片失败 " + result);
            });
        }

        private void EnteringStage(string courseId, int bookID, float jinduIndex = 0f)
        {
            // Writes into the detailParam object this item was given, so items sharing that object
            // share these fields. A click always passes a Jindu of 0.
            mDetailParam.CourseID = courseId;
            mDetailParam.CourseBookID = bookID.ToString();
            mDetailParam.Jindu = jinduIndex;
            UIManager.Singleton.ShowWindow<UILessonDetailWindow>(UIWindowType.UI_LESSON_DETAIL_WINDOW, mDetailParam);
        }
    }
}
