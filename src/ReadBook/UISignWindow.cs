/*
 * Shows a month calendar for daily check-in and lets the student share a check-in picture. InitUI
 * caches controls, builds 42 day cells and wires buttons, and AfterShow then fills the calendar
 * from ApiDateTime.Now and the qiandao record in the shared DefsData. A check-in reply updates
 * that record, redraws the calendar and opens the share container. Sharing first calls
 * URL_fenxiangShare and then fills a hidden picture panel with the date, check-in count, name and
 * head image. It scales the panel's positions once by ScreenRatio and passes capture and sending
 * to the WeChatComponent object through coroutines run by MethodManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UISignWindow : WWindow
    {
        private Button butong_back;
        private Text textReadDays;          //阅读天数
        private Text textReadBooks;         //阅读本数
        private Text textGalrafenGold;         //积分数量
        private Button button_QianDao;      //签到按钮

        private Button share;               //分享图片按钮

        private Text textMonth;             //日期
        /// <summary>
        /// Holds one cell per calendar slot; a day's index is the weekday offset of the month's
        /// first day plus the day of month minus 1.
        /// </summary>
        private Transform[] showDaylist;    //显示天数列表

        private Transform CHeckBg;          //签到背景

        private Transform checkSucess;      //签到成功的选择框
        private Transform wechatShare;      //签到分享

        private RawImage SharingPictures;   //生成图片截图用的
        private Transform AdaptiveText;     //用于截屏文本设置的适配
        private Text punchDays;

        /// <summary>
        /// The screen height divided by the height a 750 by 1334 layout would have at the screen's
        /// width; it stretches the anchored y positions on the share picture.
        /// </summary>
        private float ScreenRatio;

        /// <summary>
        /// True when the share container was opened from the share button and false when it was
        /// opened after a check-in; ExitWechatBg branches on it and then resets it.
        /// </summary>
        private bool ShareBtn;

        /// <summary>
        /// These flags make each share-picture element scaled by ScreenRatio only once per window
        /// instance, however many shares follow. Both share paths read and set the same text and
        /// head flags.
        /// </summary>
        private bool mShareTextScaled;
        private bool mAdaptiveScaled;
        private bool mHeadScaled;

        private GameObject mShareFame;
        private Button mCloseFrame;
        protected override void InitUI()
        {
            base.InitUI();
            ShareBtn = false;

            // A 1080 by 2340 screen gives 2340 / (1080 / 750 * 1334) = 2340 / 1920.96 ≈ 1.218, and
            // a 1080 by 1920 screen gives about 0.9995. The float cast keeps the division out of
            // integer arithmetic.
            ScreenRatio = Screen.height / ((float)Screen.width / 750f * 1334f);

            checkSucess = CanvasManager.FindGameObj<Transform>(this.transform, "checkSucess");
            CHeckBg = CanvasManager.FindGameObj<Transform>(this.transform, "CHeckBg");
            wechatShare = CanvasManager.FindGameObj<Transform>(this.transform, "wechatParent");
            SharingPictures = CanvasManager.FindGameObj<RawImage>(this.transform, "SharingPictures");
            punchDays = CanvasManager.FindGameObj<Text>(this.transform, "punchDays");
            // Each button is looked up by object name and forwards to a handler below.
            CanvasManager.FindGameObj<Button>(this.transform, "btn_backChechk").onClick.AddListener(() =>
            {
                OnChechk();
            });
            CanvasManager.FindGameObj<Button>(this.transform, "wechatExit").onClick.AddListener(() =>
            {
                ExitWechatBg();
            });
            CanvasManager.FindGameObj<Button>(this.transform, "WeChatFriends").onClick.AddListener(() =>
            {
                WeChatEventFriend();
            });
            CanvasManager.FindGameObj<Button>(this.transform, "Circlefriends").onClick.AddListener(() =>
            {
                WeChatEvent();
            });
            share = CanvasManager.FindGameObj<Button>(this.transform, "share");
            share.onClick.AddListener(() =>
            {
                OnClickQianDaoShare();
            });
            // The share button stays hidden until SetCheckInDaysShow or a check-in reply finds
            // today checked.
            ShowShareBtn(false);
            SharingPictures.gameObject.SetActive(false);
            CHeckBg.gameObject.SetActive(false);
            checkSucess.gameObject.SetActive(false);
            mShareFame=transform.Find("ShareFame").gameObject;
            mCloseFrame = mShareFame.transform.Find("MyFrame/CloseFrame").GetComponent<Button>();
            mCloseFrame.onClick.AddListener(OnCloseFrame);
            mShareFame.SetActive(false);
            butong_back = CanvasManager.FindGameObj<Button>(this.transform, "btn_back");
            butong_back.onClick.AddListener(() =>
            {
                OnClickBack();
            });


            textReadDays = transform.Find("myCheck/textMyCheck").GetComponent<Text>();
            textReadBooks = transform.Find("myBook/textMyBook").GetComponent<Text>();
            textGalrafenGold = transform.Find("text/textMyScore").GetComponent<Text>();
            button_QianDao = transform.Find("btnCheck").GetComponent<Button>();
            button_QianDao.onClick.AddListener(() =>
            {
                OnClickQianDao();
            });


            textMonth = transform.Find("panel/textNowMonth").GetComponent<Text>();
            // 42 slots cover the largest case: a first-day offset of 6 plus 31 days ends at index
            // 36.
            showDaylist = new Transform[42];

            Transform calendar = transform.Find("panel/calendar");
            for (int i = 0; i < showDaylist.Length; i++)
            {
                // Children must be named "btnDayTemplate (1)" through "btnDayTemplate (42)"; slot
                // i maps to name i + 1.
                showDaylist[i] = calendar.Find("btnDayTemplate (" + (i + 1) + ")");
                showDaylist[i].gameObject.SetActive(false);
                showDaylist[i].Find("imgChecked").gameObject.SetActive(false);
                // Every cell sends the same check-in request, but all of them start disabled and
                // SetCheckInDaysShow enables only today's cell.
                showDaylist[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickQianDao();
                });
                showDaylist[i].GetComponent<Button>().enabled = false;
            }
            punchDays.text = GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu;
            LogUtils.Log("punchDays.textpunchDays.text：" + punchDays.text);
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // Runs after each show, so the calendar reflects the current date and DefsData at that
            // moment.
            SetCheckInDaysShow();
        }



        /// <summary>
        /// 设置签到天数相关信息
        /// </summary>

        #region   设置签到天数相关信息
        private void SetCheckInDaysShow()
        {
            DateTime monthTime = new DateTime(ApiDateTime.Now.Year, ApiDateTime.Now.Month, 1);//这个月的第一天
            LogUtils.Log("monthTime:" + monthTime.ToString());
            // The first day is formatted and parsed back, and only its weekday name is used from
            // here on.
            DateTime monthStart = DateTime.Parse(monthTime.ToString());
            // Enum names run from "Sunday" to "Saturday", and GetDayIndex turns them into a
            // Sunday-first column from 0 to 6.
            string iWeek = monthStart.DayOfWeek.ToString();                                  //?这个月第一天   周几
            LogUtils.Log("周几:" + GetDayIndex(iWeek));
            int imonth = ApiDateTime.Now.Month;                                  //?这个月几月
            LogUtils.Log("imonth：" + imonth);
            // On the first of the month AddDays(1 - Day) is AddDays(0). Adding a month and
            // stepping back one day lands on the last day, whose Day is the month length, for
            // example 30 for a 30-day month.
            int day = monthTime.AddDays(1 - monthTime.Day).AddMonths(1).AddDays(-1).Day;//?这个月有多少天
            LogUtils.Log("day：" + day);
            Text text =transform.Find("panel/textNowMonth").GetComponent<Text>();
            text.text = ApiDateTime.Now.Year.ToString() + "-" + ApiDateTime.Now.Month.ToString();
            // Shows the cells from offset to offset + day - 1 and labels them from 1. A month
            // starting on Wednesday (offset 3) with 30 days fills cells 3 to 32 with 1 to 30. This
            // loop only activates cells and never hides any.
            for (int i = GetDayIndex(iWeek); i < day + GetDayIndex(iWeek); i++)
            {
                Transform daybtn = showDaylist[i];
                daybtn.gameObject.SetActive(true);
                daybtn.Find("textDay").GetComponent<Text>().text = (i - GetDayIndex(iWeek) + 1).ToString();
            }
            // Only today's cell becomes clickable; offset 3 and day 10 give index 12. Checked days
            // are disabled again below.
            showDaylist[GetDayIndex(iWeek) + int.Parse(ApiDateTime.Now.Day.ToString()) - 1].GetComponent<Button>().enabled = true;

            // Only the day of month of each stored entry picks its cell, which gets the check mark
            // and is disabled. An entry whose day equals today's also switches the main button to
            // the checked state and shows sharing.
            for (int i = 0; i < GameDataManager.Instance.GetDefsData().qiandao.XiangQiangList.Count; i++)
            {
                DateTime xq = Convert.ToDateTime(GameDataManager.Instance.GetDefsData().qiandao.XiangQiangList[i]);
                showDaylist[GetDayIndex(iWeek) + int.Parse(xq.Day.ToString()) - 1].Find("imgChecked").gameObject.SetActive(true);
                showDaylist[GetDayIndex(iWeek) + int.Parse(xq.Day.ToString()) - 1].GetComponent<Button>().enabled = false;
                if (xq.Day.ToString() == ApiDateTime.Now.Day.ToString())
                {
                    button_QianDao.transform.Find("Text").GetComponent<Text>().text = "已签到";
                    ShowShareBtn(true);
                    button_QianDao.enabled = false;
                }
            }
            // These counters come straight from DefsData strings, so they show whatever the last
            // check-in reply wrote there.
            textReadDays.text = GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu;
            textReadBooks.text = GameDataManager.Instance.GetDefsData().qiandao.YiYueShu;
            textGalrafenGold.text = GameDataManager.Instance.GetDefsData().StudentScore;
        }



        /// <summary>
        ///  周几
        /// </summary>
        /// <param name="Day"></param>
        /// <returns></returns>
        private int GetDayIndex(string Day)
        {
            // Unknown names skip every case and return 0, the Sunday column.
            int iWeek = 0;
            switch (Day)
            {
                case "Sunday":
                    iWeek = 0;
                    break;
                case "Monday":
                    iWeek = 1;
                    break;
                case "Tuesday":
                    iWeek = 2;
                    break;
                case "Wednesday":
                    iWeek = 3;
                    break;
                case "Thursday":
                    iWeek = 4;
                    break;
                case "Friday":
                    iWeek = 5;
                    break;
                case "Saturday":
                    iWeek = 6;
                    break;
                default:
                    break;
            }
            return iWeek;
        }
        #endregion


        /// <summary>
        /// 按下back键返回
        /// </summary>
        private void OnClickBack()
        {
           // Opens UIDailyTasksWindowNew before leaving this window.
           TSingleton<UIManager>.Singleton.ShowWindow<UIDailyTasksWindowNew>(UIWindowType.UI_DAILY_TASKS_WINDOW_NEW);
            ToBack();
        }

        /// <summary>
        /// 按下签到
        /// </summary>
        private void OnClickQianDao()
        {
            // Both the main button and today's cell call this, and ReadJsData handles the reply.
            ResManager.Instance.SendURLData(URLS.URL_DengLu_QianDao, "StuId=" + GameDataManager.Instance.GetDefsData().StudentID, ReadJsData);
        }

        //签到
        private void OnChechk()
        {
            CHeckBg.gameObject.SetActive(false);
        }

        //签到
        private void OnClickQianDaoShare()
        {
            // Marks the share-button path for ExitWechatBg, then shows the share container over
            // the background.
            ShareBtn = true;
            wechatShare.gameObject.SetActive(true);
            CHeckBg.gameObject.SetActive(true);
        }



        private void Submission()
        {
        }

        /// <summary>
        /// 获取返回数据
        /// </summary>
        private void ReadJsData(string js)
        {
            LogUtils.Log("返回数据:" + js);
            // A null or empty reply is a failed check-in.
            if (js == null || js == "")
            {
                Toast.Show("签到失败");

            }
            else
            {

                JObject jObject = JsonConvert.DeserializeObject(js) as JObject;
                // JValue.ToString on a JSON true gives "True", so a boolean true passes, and so
                // would the string "True".
                if (jObject["data"][0]["result"].ToString() == "True")
                {
                    LogUtils.Log(js);
                    // Increments the integer text locally, so "5" becomes "6"; int.Parse throws
                    // when the value is not integer text.
                    GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu = (int.Parse(GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu) + 1).ToString();
                    GameDataManager.Instance.GetDefsData().StudentScore = jObject["data"][0]["JiFen"].ToString();
                    // Today is appended before SetCheckInDaysShow so the redraw marks today's cell
                    // and switches the main button to the checked state.
                    GameDataManager.Instance.GetDefsData().qiandao.XiangQiangList.Add(ApiDateTime.Now.ToString());
                    SetCheckInDaysShow();
                    punchDays.text = GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu;
                    GameDataManager.Instance.GetDefsData().StudentScore = jObject["data"][0]["JiFen"].ToString();
                    // Opens the share container while ShareBtn is still false, so closing it takes
                    // the path that shows checkSucess.
                    wechatShare.gameObject.SetActive(true);
                    ShowShareBtn(true);
                    // The success text shows JiFen2 after its prefix, while StudentScore takes
                    // JiFen.
                    checkSucess.Find("Scroee").GetComponent<Text>().text = "阅读币+" + jObject["data"][0]["JiFen2"].ToString();
                    UIRewardBoxWindow uiRewardBoxWindow = TSingleton<UIManager>.Singleton.ShowWindow<UIRewardBoxWindow>(UIWindowType.UI_UIREWARD_BOX_WINDOW);
                    uiRewardBoxWindow.ShowContent("签到成功",2);
                }
                else
                {
                    Toast.Show("签到失败");
                }
            }
        }


        /// <summary>
        /// 退出微信容器
        /// </summary>
        private void ExitWechatBg()
        {
            wechatShare.gameObject.SetActive(false);
            // Opened from the share button: the background and success panel are hidden at once.
            if (ShareBtn == true)
            {
                CHeckBg.gameObject.SetActive(false);
                checkSucess.gameObject.SetActive(false);
                checkSucess.gameObject.SetActive(false);
            }
            else
            {
                // Opened after a check-in: checkSucess is shown, and OnGameObjActive hides it and
                // the background two seconds later.
                checkSucess.gameObject.SetActive(true);
                MethodManager.Singleton.DoCoroutine(OnGameObjActive());
            }
            // The reset makes the next opening follow the check-in path unless OnClickQianDaoShare
            // sets the flag again.
            ShareBtn = false;
        }

        /// <summary>
        /// 为签到背景，签到成功结束使用
        /// </summary>
        IEnumerator OnGameObjActive()
        {
            // WaitForSeconds uses scaled time, so a zero Time.timeScale keeps both panels open.
            yield return new WaitForSeconds(2.0f);
            CHeckBg.gameObject.SetActive(false);
            checkSucess.gameObject.SetActive(false);
        }

        /// <summary>
        /// 图片对象隐藏使用
        /// </summary>
        IEnumerator OnSharingPictures()
        {
            // Hides the picture panel 0.1 s after the image callback has called SharePicture.
            yield return new WaitForSeconds(0.1f);
            SharingPictures.gameObject.SetActive(false);
        }

        /// <summary>
        /// 分享到朋友
        /// </summary>
        private void WeChatEventFriend()
        {
            // The server is asked first, and the share picture is built only when LoadCallShare
            // gets the reply.
            ResManager.Instance.SendURLData(URLS.URL_fenxiangShare, "StuId=" + GameDataManager.Instance.GetDefsData().StudentID, LoadCallShare);
        }
        private void LoadCallShare(string json)
        {
            // An empty reply stops the share before anything is shown.
            if (json == null || json == "")
            {
                Toast.Show("签到失败");
                return;
            }
            JObject loadCallBackData = JsonConvert.DeserializeObject(json) as JObject;
            LogUtils.Log("分享返回数据：" + json);
            GameDataManager.Instance.GetDefsData().StudentScore = loadCallBackData["data"][0]["JiFen"].ToString();
            SharingPictures.gameObject.SetActive(true);

            Text ShareTime = CanvasManager.FindGameObj<Text>(this.transform, "ShareTime");
            Text Logincontent = CanvasManager.FindGameObj<Text>(this.transform, "Logincontent");
            Text LogincontentName = CanvasManager.FindGameObj<Text>(this.transform, "LogincontentName");
            // DateSegmentation reformats this y/M/d text with zero padding, so month 3 and day 7
            // end in "/03/07".
            string NowTime = ApiDateTime.Now.Year.ToString() + "/" + ApiDateTime.Now.Month.ToString() + "/" + ApiDateTime.Now.Day.ToString();
            AdaptiveText = CanvasManager.FindGameObj<Transform>(this.transform, "AdaptiveText");
            ShareTime.text = DateSegmentation(NowTime.ToString());
            // Each anchored y is multiplied by ScreenRatio once, on the first share only.
            if (!mShareTextScaled)
                ShareTime.GetComponent<RectTransform>().anchoredPosition = new Vector2(ShareTime.GetComponent<RectTransform>().anchoredPosition.x, ShareTime.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            Logincontent.text = GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu;
            if (!mShareTextScaled)
                Logincontent.GetComponent<RectTransform>().anchoredPosition = new Vector2(Logincontent.GetComponent<RectTransform>().anchoredPosition.x, Logincontent.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            LogincontentName.text = GameDataManager.Instance.GetDefsData().StudentName;
            if (!mShareTextScaled)
                LogincontentName.GetComponent<RectTransform>().anchoredPosition = new Vector2(LogincontentName.GetComponent<RectTransform>().anchoredPosition.x, LogincontentName.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            // Set after all three texts so they are scaled together; an anchored y of -400 with a
            // ratio of 1.218 becomes -487.2.
            mShareTextScaled = true;


            // AdaptiveText is scaled only on this path, so it has its own flag, apart from the
            // text flag it shares with LoadCallShareFriend.
            if (!mAdaptiveScaled)
                AdaptiveText.GetComponent<RectTransform>().anchoredPosition = new Vector2(AdaptiveText.GetComponent<RectTransform>().anchoredPosition.x, AdaptiveText.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            mAdaptiveScaled = true;
            RawImage Heading = CanvasManager.FindGameObj<RawImage>(this.transform, "headimgFenxiang");
            // The picture is finished inside the image-load callback, so capture and sending wait
            // for the head image to arrive.
            ResManager.Instance.LoadPicture(GameDataManager.Instance.GetDefsData().StudentHeadImg, (string str, Texture2D SetSprite) =>
            {
                Heading.texture = SetSprite;
                if (!mHeadScaled)
                    Heading.gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(Heading.gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition.x, Heading.gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
                mHeadScaled = true;
                // The component is found by object name on each share; GameObject.Find returns
                // null when no active object has that name.
                GameObject.Find("WeChatComponent").GetComponent<WechatSharePictures>().SharePicture();

                MethodManager.Singleton.DoCoroutine(OnSharingPictures());

                // Both coroutines wait 0.1 s: one hides the picture panel and the other hands the
                // image over.
                MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent());

            });
        }

        IEnumerator ShareImageToWeChatComent()
        {
            yield return new WaitForSeconds(0.1f);
            PlayerPrefs.SetInt("WeChat", 1);
            // Passes "0" here and "1" in ShareImageToWeChatComentFriend; apart from that argument
            // the two coroutines are the same, and each sets the PlayerPrefs key WeChat to 1
            // first.
            GameObject.Find("WeChatComponent").GetComponent<WeChatShare>().ShareImageToWeChatComent(0.ToString());
        }




        /// <summary>
        /// 朋友圈
        /// </summary>
        private void WeChatEvent()
        {
            // Sends the same server request as WeChatEventFriend, but the reply goes to
            // LoadCallShareFriend.
            ResManager.Instance.SendURLData(URLS.URL_fenxiangShare, "StuId=" + GameDataManager.Instance.GetDefsData().StudentID, LoadCallShareFriend);

        }
        private void LoadCallShareFriend(object data)
        {
            // The reply is only logged. Unlike LoadCallShare, nothing in it is read, StudentScore
            // stays as it was, and AdaptiveText is not moved.
            LogUtils.Log("分享返回数据：" + data);
            SharingPictures.gameObject.SetActive(true);

            Text ShareTime = CanvasManager.FindGameObj<Text>(this.transform, "ShareTime");
            Text Logincontent = CanvasManager.FindGameObj<Text>(this.transform, "Logincontent");
            Text LogincontentName = CanvasManager.FindGameObj<Text>(this.transform, "LogincontentName");
            string NowTime = ApiDateTime.Now.Year.ToString() + "/" + ApiDateTime.Now.Month.ToString() + "/" + ApiDateTime.Now.Day.ToString();
            ShareTime.text = DateSegmentation(NowTime.ToString());
            if (!mShareTextScaled)
                ShareTime.GetComponent<RectTransform>().anchoredPosition = new Vector2(ShareTime.GetComponent<RectTransform>().anchoredPosition.x, ShareTime.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            Logincontent.text = GameDataManager.Instance.GetDefsData().qiandao.QianDaoShu;
            if (!mShareTextScaled)
                Logincontent.GetComponent<RectTransform>().anchoredPosition = new Vector2(Logincontent.GetComponent<RectTransform>().anchoredPosition.x, Logincontent.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            LogincontentName.text = GameDataManager.Instance.GetDefsData().StudentName;
            if (!mShareTextScaled)
                LogincontentName.GetComponent<RectTransform>().anchoredPosition = new Vector2(LogincontentName.GetComponent<RectTransform>().anchoredPosition.x, LogincontentName.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
            mShareTextScaled = true;
            RawImage Heading = CanvasManager.FindGameObj<RawImage>(this.transform, "headimgFenxiang");
            ResManager.Instance.LoadPicture(GameDataManager.Instance.GetDefsData().StudentHeadImg, (string str, Texture2D SetSprite) =>
            {
                Heading.texture = SetSprite;
                if (!mHeadScaled)
                    Heading.gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(Heading.gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition.x, Heading.gameObject.transform.parent.GetComponent<RectTransform>().anchoredPosition.y * ScreenRatio);
                mHeadScaled = true;
                GameObject.Find("WeChatComponent").GetComponent<WechatSharePictures>().SharePicture();

                MethodManager.Singleton.DoCoroutine(OnSharingPictures());

                // Same ending as the other share path, except that it finishes in
                // ShareImageToWeChatComentFriend.
                MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComentFriend());

            });
        }

        IEnumerator ShareImageToWeChatComentFriend()
        {
            yield return new WaitForSeconds(0.1f);
            PlayerPrefs.SetInt("WeChat", 1);
            GameObject.Find("WeChatComponent").GetComponent<WeChatShare>().ShareImageToWeChatComent(1.ToString());
        }

        #region 截屏然后分享

        //获取标准时间
        public string DateSegmentation(string str)
        {
            // Null or empty input returns null instead of a date.
            if (str == null || str.Equals(""))
                return null;
            // Parses the text and writes a zero-padded year/month/day.
            return string.Format("{0:yyyy/MM/dd}", Convert.ToDateTime(str));
        }
        #endregion

        /// <summary>
        /// 签到分享
        /// </summary>
        /// <param name="isshow"></param>
        private void ShowShareBtn(bool isshow)
        {
            // HotFixGlobal.IsIOSReview overrides the request and keeps the share button hidden.
            if (HotFixGlobal.IsIOSReview)
            {
                isshow = false;
            }
            // Calls made when the button was not found are skipped.
            if (share != null)
            {
                share.gameObject.SetActive(isshow);
            }
        }
        private void OnCloseFrame()
        {
            // Hides the frame that InitUI set inactive; CloseFrame is the only control in it wired
            // here.
            mShareFame.SetActive(false);
        }
    }
}
