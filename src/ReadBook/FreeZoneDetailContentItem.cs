/*
 * Renders one chapter row of a free lesson and opens playback on tap. SetContent stores the
 * chapter data, book id, row index and a type string. It greys the text and shows the studied mark
 * when isStudy parses above zero, then sizes the row to the wrapped chapter text. ClickItem uses
 * studyURL either as a live course id for a web page, or as the video URL passed to
 * UIFreeZoneVideoWindow along with the row index.
 */
using System;
using SolreLor;
using MessageData;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ReadBook
{
    public class FreeZoneDetailContentItem : WObject
    {
        /// <summary>
        /// 章节
        /// </summary>
        private Text mChapterText;
        /// <summary>
        /// 是否已学习
        /// </summary>
        private Text mStudyText;
        /// <summary>
        /// 学习标示
        /// </summary>
        private Image mStudyImage;

        private FreeZoneDetailData mData;
        private RectTransform mRTf;

        /// <summary>
        /// 功能按钮-item
        /// </summary>
        private UIButtonExtension mItemButton;

        /// <summary>
        /// Book id and row index are forwarded to the video window, which uses them to report
        /// completion and mark the plan entry as studied.
        /// </summary>
        string BookIDTipe;
        int SelectReans;
        string mMianFeiTYPE;
        protected override void InitUI()
        {
            base.InitUI();
            mChapterText = transform.Find("chapterText").GetComponent<Text>();
            mRTf = transform.GetComponent<RectTransform>();
            mStudyImage = transform.Find("isStudyImg").GetComponent<Image>();
            mStudyText = transform.Find("isStudyText").GetComponent<Text>();
            mItemButton = transform.Find("bg").GetComponent<UIButtonExtension>();

        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mItemButton.onClick.AddListener(ClickItem);
        }

        private void ClickItem()
        {
            // A blank id or studyURL is treated as a lesson that has not opened yet.
            if (string.IsNullOrWhiteSpace(mData.id) || string.IsNullOrWhiteSpace(mData.studyURL))
            {
                Toast.Show("等待开课");
                return;
            }
            // Only the exact type string "99999" takes the live web path; any other value plays a
            // recorded video.
            if (mMianFeiTYPE== "99999")
            {
                string WebURL = "https://live.example/index.html";
                // The student name is URL-escaped before it goes into the query string.
                var username = UnityWebRequest.EscapeURL(UserPrefs.Current(SystemPrefs.Current().lastUserId)
                         .StuName);
                var PrNameString = "?courseid={0}&nickname={1}";

                // Spaces are stripped and a course id of "0" shows the not-started toast. Example:
                // "12 34" becomes "1234", giving ?courseid=1234&nickname=<escaped name>.
                string courseID = mData.studyURL.Replace(" ", "");

                if (courseID != "0") //传入的courseID为0,尚未开始课
                {
                    var VideoUrl = StringUtils.LinkText(WebURL,
                    string.Format(PrNameString, courseID, username));

                    TSingleton<UIManager>.Singleton.ShowWindow<WebLivePanel>(UIWindowType.UI_WEB_LIVE_PANEL, new WebLiveParam()
                    {
                        VideoUrl = VideoUrl,
                        CoureName = mData.chapterName
                    });
                    return;
                }

                Toast.Show("直播尚未开始！");

                return;
            }

            // planID carries studyURL, which the video window plays as its URL. Index is this
            // row's position, used later to mark the matching plan entry as studied.
            TSingleton<UIManager>.Singleton.ShowWindow<UIFreeZoneVideoWindow>(UIWindowType.UI_FREEZONE_VIDEO_WINDOW,
                new LessonVideoParamFree()
                {
                    courseName = mData.chapterName,
                    planID = mData.studyURL,
                    ID = mData.id,
                    BookID = BookIDTipe,
                    Index = SelectReans
                });

        }

        /// <summary>
        /// 设置内容
        /// </summary>
        /// <param name="data">章节</param>
        public void SetContent(FreeZoneDetailData data, string bookid,int index,string MianFeiTypes)
        {
            mData = data;
            BookIDTipe = bookid;
            SelectReans = index;
            mMianFeiTYPE = MianFeiTypes;
            int isStudyBool = 0;
            // An unparseable isStudy yields 0, so the row shows as not studied.
            int.TryParse(data.isStudy, out isStudyBool);
            if (isStudyBool > 0)
            {
                mStudyImage.gameObject.SetActive(true);
                mStudyText.gameObject.SetActive(true);
                Color color1;
                ColorUtility.TryParseHtmlString("#AAAAAA", out color1);
                mChapterText.color = color1;
            }
            else
            {
                mStudyImage.gameObject.SetActive(false);
                mStudyText.gameObject.SetActive(false);
                Color color1;
                ColorUtility.TryParseHtmlString("#222222", out color1);
                mChapterText.color = color1;
            }
            mChapterText.text = data.chapterName;
            // Height follows the text: a chapter name with preferredHeight 40 gives a 118-unit
            // row. ForceUpdateRectTransforms applies the size at once instead of at the next
            // layout pass.
            mRTf.sizeDelta = new Vector2(mRTf.sizeDelta.x, mChapterText.preferredHeight + 78);
            mRTf.ForceUpdateRectTransforms();

        }

    }
}
