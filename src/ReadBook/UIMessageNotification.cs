/*
 * Shows one notification in detail. The caller passes a NotificationParam as the window parameter,
 * and AfterShow copies its title, date, text and optional picture into the view. The go button
 * appears only when the notification has a link, and it opens that link in a WebCommonPanel; the
 * back button leaves the window. TimeLateRoot is public and static and turns the time text into a
 * year-month-day string.
 */
using SolreLor;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ReadBook
{
    #region 消息通知详情
    /// <summary>
    /// Carries one notification's fields to UIMessageNotification, which reads them in AfterShow.
    /// </summary>
    public class NotificationParam
    {
        /// <summary>
        /// 内容
        /// </summary>
        public string TextContent;
        /// <summary>
        /// 标题
        /// </summary>
        public string Text_Title;
        /// <summary>
        /// 发布时间
        /// </summary>
        public string Text_time;
        /// <summary>
        /// 文章图片
        /// </summary>
        public string PictureURL;
        /// <summary>
        /// 文章链接
        /// </summary>
        public string IntoURL;
    }
    /// <summary>
    /// 消息通知详情
    /// </summary>
    public class UIMessageNotification : WWindow
    {
        private Text mTextContent;
        private Text mText_Title;
        private Text mText_time;
        private Button mBtnSeeFication;
        private Transform mTop;
        private Button mbtn_back;
        private Image mPicture;
        /// <summary>
        /// Link stored in AfterShow and opened by OnClickFication.
        /// </summary>
        private string URLAdress;
        protected override void InitUI()
        {
            base.InitUI();
            mText_Title = transform.Find("SystemNotification/CommentTempLate/top/text_Title").GetComponent<Text>();
            mText_time = transform.Find("SystemNotification/CommentTempLate/top/text_time").GetComponent<Text>();
            mTextContent = transform.Find("SystemNotification/CommentTempLate/text_content").GetComponent<Text>();
            mPicture = transform.Find("SystemNotification/CommentTempLate/Picture/Pic").GetComponent<Image>();
            mTop = transform.Find("ui_Center/top");
            mbtn_back = mTop.Find("btn_back").GetComponent<Button>();
            mBtnSeeFication = transform.Find("BtnObj/GoInto").GetComponent<Button>();
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // mParam must be a NotificationParam; with any other type the as cast gives null and
            // the next line throws.
            var tempdata = (mParam as NotificationParam);
            mText_Title.text = tempdata.Text_Title; ;
            mText_time.text = TimeLateRoot(tempdata.Text_time);
            mTextContent.text = tempdata.TextContent;
            URLAdress = tempdata.IntoURL;
            if (string.IsNullOrEmpty(tempdata.IntoURL))
            {
                mBtnSeeFication.gameObject.SetActive(false);
            }
            else
            {
                mBtnSeeFication.gameObject.SetActive(true);
            }
            // The picture frame shows only when there is a picture URL. The sprite uses the whole
            // texture with its pivot at the bottom-left corner, and a failed load is only logged.
            if (!string.IsNullOrEmpty(tempdata.PictureURL))
            {
                mPicture.transform.parent.gameObject.SetActive(true);
                RTexture.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(tempdata.PictureURL), (string str, Texture2D tex) => 
                {
                    mPicture.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
                }, null, (string reult) => 
                {
                    LogUtils.Log("reult =  " + reult);
                });
            }
            else
            {
                mPicture.transform.parent.gameObject.SetActive(false);
            }
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnSeeFication.onClick.AddListener(OnClickFication);
            mbtn_back.onClick.AddListener(OnBack);
        }
        private void OnClickFication()
        {
            UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam()
            {
                CoureName = "消息详情",
                WebUrl = URLAdress,
                ISmall = false
            });
        }
        private void OnBack()
        {
            ToBack();
        }
        public static string TimeLateRoot(string str)
        {

            // Null or empty gives null, which blanks the time text. Other text is parsed by
            // Convert.ToDateTime with the current culture and throws FormatException if it is not
            // a date; the time of day is dropped.
            if (str == null || str.Equals(""))
            {
                return null;
            }
            return string.Format("{0:yyyy-MM-dd}", Convert.ToDateTime(str));
        }
    }
    #endregion
}
