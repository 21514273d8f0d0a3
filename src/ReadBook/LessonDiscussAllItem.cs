/*
 * Fills one card in a course catalogue list from a CourseData and opens the course page when the
 * card background is tapped. InitUI looks up the child widgets by path and hides the three teacher
 * avatar slots, and AddEvent wires the background click. SetContent stores the course and calls
 * UpdateAllUI, which writes the name, price, book and lesson counts, loads the cover
 * asynchronously and shows one avatar per teacher. OnClickEventGO reads the stored course, so
 * SetContent must run before any click, and HotFixGlobal.IsIOSReview decides which of two web
 * windows it opens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SolreLor;
using MessageData;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

namespace ReadBook
{
    public class LessonDiscussAllItem : WObject
    {
        private UIButtonExtension uibuttonextension_bg;
        private RawImage rawimage_RawImage;//背景
        private Text text_CouresName;
        private Slider slider_Slider;
        private Text text_TotalCourse;
        private UIButtonExtension uibuttonextension_ButtonEx;
        private Text text_Text;
        private FlowLayoutGroup flowlayoutgroup_Panel;
        private Text text_Text9;
        private Image image_bule;
        private Text text_Text11;
        private Text text_TextPrice;
        private Text text_BeginTime;
        private CircleImage mHeadTeacher;
        private CircleImage mHeadTeacherTwo;
        private CircleImage mHeadTeacherThree;
        /// <summary>
        /// The three avatar slots in display order; UpdateAllUI puts teacher i into slot i.
        /// </summary>
        private List<CircleImage> mCirCleImage;
        Dictionary<string, int> dic;
        /// <summary>
        /// The course bound by the last successful SetContent, read later by the cover callback and
        /// the click handler.
        /// </summary>
        private CourseData mMyCourseData;

        protected override void InitUI()
        {
            base.InitUI();
            mCirCleImage = new List<CircleImage>();
            // Each path must exist under this object, otherwise GetComponent is called on null and
            // InitUI stops with an exception.
            uibuttonextension_bg = transform.Find("bg").GetComponent<UIButtonExtension>();
            rawimage_RawImage = transform.Find("RawImage").GetComponent<RawImage>();
            text_CouresName = transform.Find("CouresName").GetComponent<Text>();
            slider_Slider = transform.Find("Slider").GetComponent<Slider>();
            text_TotalCourse = transform.Find("TotalCourse").GetComponent<Text>();
            uibuttonextension_ButtonEx = transform.Find("ButtonEx").GetComponent<UIButtonExtension>();
            text_Text = transform.Find("ButtonEx/Text").GetComponent<Text>();
            flowlayoutgroup_Panel = transform.Find("Panel").GetComponent<FlowLayoutGroup>();
            text_Text9 = transform.Find("Panel/oragen/Text").GetComponent<Text>();
            image_bule = transform.Find("Panel/bule").GetComponent<Image>();
            text_Text11 = transform.Find("Panel/bule/Text").GetComponent<Text>();
            text_TextPrice = transform.Find("TextPrice").GetComponent<Text>();
            text_BeginTime = transform.Find("BeginTime").GetComponent<Text>();
            mHeadTeacher = transform.Find("HeadImage").GetComponent<CircleImage>();
            mHeadTeacherTwo = transform.Find("HeadImageTwo").GetComponent<CircleImage>();
            mHeadTeacherThree = transform.Find("HeadImageThree").GetComponent<CircleImage>();
            dic = new Dictionary<string, int>();
            dic.Clear();
            mCirCleImage.Clear();
            mCirCleImage.Add(mHeadTeacher);
            mCirCleImage.Add(mHeadTeacherTwo);
            mCirCleImage.Add(mHeadTeacherThree);
            for (int i = 0; i < mCirCleImage.Count; i++)
            {
                mCirCleImage[i].gameObject.SetActive(false);
            }

            // The price label stays hidden whenever IsIOSReview is set, although UpdateAllUI still
            // writes its text.
            text_TextPrice.gameObject.SetActive(!HotFixGlobal.IsIOSReview);
        }

        protected override void AddEvent()
        {
            slider_Slider.onValueChanged.AddListener(OnSliderValueChanged);
            uibuttonextension_bg.onClick.AddListener(OnClickEventGO);
        }


        void OnSliderValueChanged(float arg)
        {
        }

        public void SetContent(CourseData data)
        {
            // A null course is only logged, so the card keeps showing the course it had before.
            if (data == null)
            {
                LogUtils.Log("mMyCourseData is null");
                return;
            }

            mMyCourseData = data;
            UpdateAllUI();
        }

        private void UpdateAllUI()
        {
            if (rawimage_RawImage != null)
            {
                // The course is captured before the download starts. If SetContent binds another
                // course before the texture arrives, the callback sees the mismatch and drops the
                // stale image.
                var boundCourse = mMyCourseData;
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(mMyCourseData.FengMianImg),
                    (str, texture) => { if (boundCourse != mMyCourseData) return; rawimage_RawImage.texture = texture; }, null,
                    reult => { LogUtils.Log("reult =  " + reult); });
            }

            float f1;
            string bargain;
            // The price is parsed in the invariant culture and reprinted with "G", so "99.00"
            // shows as 99 and "12.50" shows as 12.5. An empty or unparsable price leaves f1 at 0,
            // so the card shows 0.
            float.TryParse(mMyCourseData.TruePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out f1);
            bargain = f1.ToString("G");

            text_CouresName.text = mMyCourseData.KeChengName;
            // Rich-text tags draw the currency sign at size 26 and the amount at size 36, both in
            // the same red.
            text_TextPrice.text = $"<color=#FF4B45><size=26>￥</size></color><color=#FF4B45><size=36>{bargain}</size></color>";
            text_Text9.text = $"{mMyCourseData.BookCount}本";
            text_Text11.text = $"{mMyCourseData.CoursePlanNum}节";
            // The start time is cleared on every update, so this card never shows one.
            text_BeginTime.text = null;

            // The slots are reset first so that a course with fewer teachers than the previous one
            // does not keep old avatars visible.
            for (int i = 0; i < mCirCleImage.Count; i++)
            {
                mCirCleImage[i].gameObject.SetActive(false);
            }

            if (mMyCourseData.Teacher.Count > 0)
            {
                // The loop stops at the smaller of the teacher count and the three slots. Five
                // teachers show the first three, and one teacher shows only the first slot.
                for (int i = 0; i < mMyCourseData.Teacher.Count && i < mCirCleImage.Count; i++)
                {
                    mCirCleImage[i].gameObject.SetActive(true);
                    Utils.GetRealPictures(Utils.GetImageURL(mMyCourseData.Teacher[i].TeacherImg), mCirCleImage[i]);
                }
            }
        }

        private void OnClickEventGO()
        {
            LogUtils.Log("BookID = " + mMyCourseData.ID);
            // Random.Range with int arguments excludes the upper bound, so the value sent is 1 to
            // 9.
            int RandomNum = Random.Range(1, 10);
            CommonReqUtil.ReqGetPeople(mMyCourseData.ID, "0", RandomNum.ToString(), () => { });
            // With IsIOSReview set, the page URL is built from URLS.COURSEURL and the course ID
            // alone. Both windows receive the same course fields, including the audition video,
            // prices and goods ID.
            if (HotFixGlobal.IsIOSReview)
            {
                string url = StringUtils.LinkText(URLS.COURSEURL, mMyCourseData.ID);
                TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>(UIWindowType.UI_WEB_URL_PANEL, new WebUrlParam()
                {
                    WebUrl = url,
                    Id = mMyCourseData.ID,
                    VideoUrl = mMyCourseData.Audition,
                    ShowPrice = mMyCourseData.ShowPrice,
                    WEBTYPE = WEBTYPE.ALLCOURES,
                    TruePrice = mMyCourseData.TruePrice,
                    ProdectID = mMyCourseData.IOSGoodsId,
                    CoureName = mMyCourseData.KeChengName
                });
            }
            else
            {
                // The detail URL fills URLS.PAYPANARM with the last user ID, the course ID, an
                // empty string and the native token, in that order.
                string urlData =
                    StringUtils.LinkText(URLS.DATEILURLV2, string.Format(URLS.PAYPANARM, SystemPrefs.Current().lastUserId, mMyCourseData.ID, "",
                        TSingleton<Native>.Singleton.Token));
                TSingleton<UIManager>.Singleton.ShowWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL, new WebUrlParam()
                {
                    WebUrl = urlData,
                    Id = mMyCourseData.ID,
                    CoureId = mMyCourseData.ID,
                    VideoUrl = mMyCourseData.Audition,
                    ShowPrice = mMyCourseData.ShowPrice,
                    WEBTYPE = WEBTYPE.ALLCOURES,
                    TruePrice = mMyCourseData.TruePrice,
                    ProdectID = mMyCourseData.IOSGoodsId,
                    CoureName = mMyCourseData.KeChengName
                });
            }
        }
    }
}
