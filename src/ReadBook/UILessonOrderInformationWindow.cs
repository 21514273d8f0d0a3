/*
 * A two-tab order list: lesson orders and shop orders. InitUI requests the student's orders, and
 * ReadJsonData clones a hidden template row into the lesson or shop container for each paid order.
 * Group-buy rows either show the group as complete or start a countdown coroutine on MethodManager
 * that rewrites the row's texts every second. The tab handlers swap which container is active and
 * which one the ScrollRect scrolls, and they show an empty-state panel when that container has no
 * rows. Tapping a row opens UIMyBooksOrderWindow for that order's TradeNo, and the empty-state
 * buttons switch the main menu to its course tab before closing this window.
 */
using System.Collections;
using System.Collections.Generic;
using SolreLor;
using LocalDataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 课程订单页面
    /// </summary>
    public class UILessonOrderInformationWindow : WWindow
    {

        private Button mButong_back;
        private Button mLessonBtn;
        private Button mShopBtn;

        private Text mLessonBtnText;
        private Text mShopBtnText;

        /// <summary>
        /// Containers that receive the cloned rows. Their child counts decide whether the
        /// empty-state panels appear.
        /// </summary>
        private Transform mInformationCollectionLesson;  //课程订单
        private Transform mInformationCollectionShop;    //商城订单

        /// <summary>
        /// Hidden row templates. They stay inactive and are only copied, and each clone is
        /// activated individually.
        /// </summary>
        private Transform mInformationLesson;

        private Transform mInformationShop;

        /// <summary>
        /// Template and container chosen for the current row. They are kept in fields between
        /// iterations, so a DataSource other than 0, 1 or 2 reuses the previous row's choice.
        /// </summary>
        private Transform mCloneObject;
        private Transform mCloneParent;

        private ScrollRect mOrderInformationParent;


        /// <summary>
        /// Empty-state panels for the lesson and shop tabs. At most one is turned on at a time.
        /// </summary>
        private Transform mJumpProcessPage;
        private Transform mJumpProcessPageShop;

        private Button mBtnEvent;
        private Button mShopBtnEvent;

        private string TradeNo; //订单详情的Id

        protected override void InitUI()
        {
            base.InitUI();
            mButong_back = transform.Find("ui_books/top/btn_back").GetComponent<Button>();
            mLessonBtn = transform.Find("BgImage/LessonBtn").GetComponent<Button>();
            mShopBtn = transform.Find("BgImage/ShopBtn").GetComponent<Button>();
            mInformationCollectionLesson = transform.Find("OrderInformationParent/Viewport/informationCollectionLesson");

            mLessonBtnText = mLessonBtn.transform.Find("LessonBtnText").GetComponent<Text>();
            mLessonBtnText.color = new Color32(96,193,90,255);

            mInformationCollectionShop = transform.Find("OrderInformationParent/Viewport/informationCollectionShop");

            mShopBtnText = mShopBtn.transform.Find("ShopBtnText").GetComponent<Text>();

            // The window opens on the lesson tab: its label is green, and the shop container and
            // both templates are hidden.
            mInformationCollectionShop.gameObject.SetActive(false);
            mInformationLesson = transform.Find("OrderInformationParent/Viewport/informationLesson");
            mInformationLesson.gameObject.SetActive(false);


            mInformationShop = transform.Find("OrderInformationParent/Viewport/informationShop");
            mInformationShop.gameObject.SetActive(false);


            mOrderInformationParent = transform.Find("OrderInformationParent").GetComponent<ScrollRect>();


            mJumpProcessPage = transform.Find("JumpProcessPage");
            mJumpProcessPageShop = transform.Find("JumpProcessPageShop");

            mJumpProcessPage.gameObject.SetActive(false);
            mJumpProcessPageShop.gameObject.SetActive(false);

            mBtnEvent = mJumpProcessPage.transform.Find("Image/Button").GetComponent<Button>();
            mShopBtnEvent = mJumpProcessPageShop.transform.Find("Image/Button").GetComponent<Button>();


            // The reply arrives asynchronously in ReadJsonData, so the containers are empty until
            // it has been handled.
            string par = "StuId=" + GameDataManager.Instance.GetDefsData().StudentID;
            ResManager.Instance.SendURLData(URLS.URL_MyOrderList, par, ReadJsonData, true);
        }

        /// <summary>
        /// Listeners are attached here rather than in InitUI, so every button referenced must
        /// already have been found there.
        /// </summary>
        protected override void AddEvent()
        {
            base.AddEvent();
            mButong_back.onClick.AddListener(OnClickBack);
            mLessonBtn.onClick.AddListener(OnClickLesson);
            mShopBtn.onClick.AddListener(OnClickShop);
            mBtnEvent.onClick.AddListener(OnClickBtnevent);
            mShopBtnEvent.onClick.AddListener(OnClickPageShopBtnevent);
        }




        /// <summary>
        /// 订单循环赋值
        /// </summary>
        /// <param name="data"></param>
        private void ReadJsonData(string data)
        {

            // An empty reply returns early, before the empty-state check at the end, so no
            // placeholder is shown in that case.
            if (data == null || data.Equals(""))
            {
                return;
            }

            var jobj = JsonConvert.DeserializeObject(data) as JObject;
            // Expects an object with a "data" array of orders, each carrying DataSource, PayState,
            // TradeNo, TuanGouLostTime, TuanGou and CourseName.
            JArray jarr = (jobj["data"] as JArray);


            for (int i = 0; i < jarr.Count; i++)
            {
                // DataSource 0 rows are skipped, 1 goes to the lesson list and 2 to the shop list.
                if (int.Parse(jarr[i]["DataSource"].ToString()) != 0)
                {

                    if (int.Parse(jarr[i]["DataSource"].ToString()) == 1)
                    {
                        mCloneObject = mInformationLesson;
                        mCloneParent = mInformationCollectionLesson;


                    }
                    else if(int.Parse(jarr[i]["DataSource"].ToString()) == 2)
                    {
                        mCloneObject = mInformationShop;
                        mCloneParent = mInformationCollectionShop;

                    }

                    


                    // Only orders with PayState 1 get a row, and other states add nothing to
                    // either list.
                    if (  int.Parse(jarr[i]["PayState"].ToString()) == 1)
                    {
                        GameObject clone = TSingleton<RPrefab>.Singleton.Instantiate(mCloneObject.gameObject, mCloneParent.transform, "");
                        Transform informationPrefab = clone.transform;
                        informationPrefab.gameObject.SetActive(true);

                        
                        

                        Text mSurplusTimeText = CanvasManager.FindGameObj<Text>(informationPrefab,"SurplusTimeText");

                        Text mPurchaseName = CanvasManager.FindGameObj<Text>(informationPrefab, "PurchaseName");
                        Text mActualPaymentText = CanvasManager.FindGameObj<Text>(informationPrefab, "ActualPaymentText");
                        Text mIdText = CanvasManager.FindGameObj<Text>(informationPrefab, "ID");      //订单ID
                        Text mStudentPeopleText = CanvasManager.FindGameObj<Text>(informationPrefab, "StudentPeople"); //拼团人群



                        // Copied into a local so each row's click handler keeps its own order id,
                        // not the last one in the loop.
                        string mTradeNo = jarr[i]["TradeNo"].ToString();      //订单ID


                        int timer = int.Parse(jarr[i]["TuanGouLostTime"].ToString());      //倒计时


                        informationPrefab.GetComponent<Button>().onClick.AddListener(delegate {
                            OnClickdetailedInformation(mTradeNo);
                        });


                        // Default status text. It is overwritten below when the order has
                        // group-buy entries.
                        mActualPaymentText.text = "已支付";
                        //订单支付后拼团状态的显示

                        //拼团的人数
                        JArray jrr = (jarr[i]["TuanGou"] as JArray);

                        // A non-empty TuanGou array means a group purchase. The status becomes "in
                        // progress" and the members line is shown, starting with the current
                        // student's name.
                        if (jrr.Count > 0)
                        {
                            mActualPaymentText.text = "拼团中";

                            mStudentPeopleText.gameObject.SetActive(true);

                            Text mStudentPeopleName1 = CanvasManager.FindGameObj<Text>(mStudentPeopleText.transform,"StudentPeopleName");
                            mStudentPeopleName1.text = GameDataManager.Instance.GetDefsData().StudentName;


                            for (int j = 0; j < jrr.Count; j++)
                            {
                                // ChengTuanTime at or below zero marks the group as formed. Any
                                // positive value starts a countdown from the order's
                                // TuanGouLostTime, not from this entry's time.
                                int TurnaroundTuan = int.Parse(jrr[j]["ChengTuanTime"].ToString());
                                //拼团成功就不倒计时显示  
                                if (TurnaroundTuan < 0 || TurnaroundTuan == 0)
                                {
                                    mActualPaymentText.text = "拼团成功";


                                    // For the first formed entry, the current student's name is
                                    // replaced with the entry's name, and later ones are appended
                                    // with commas. Entries "A" and "B" both formed give "A,B".
                                    if (j == 0)
                                    {
                                        mStudentPeopleName1.text = null;
                                        mStudentPeopleName1.text = jrr[j]["StudentName"].ToString();

                                    }
                                    else
                                    {
                                        mStudentPeopleName1.text = mStudentPeopleName1.text + "," + jrr[j]["StudentName"].ToString();
                                    }


                                    mSurplusTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
                                }
                                else
                                {
                                    // A coroutine is started for each entry with positive time,
                                    // and all of them write to the same two texts of this row.
                                    MethodManager.Singleton.DoCoroutine(OpenTimer(timer, mSurplusTimeText, mActualPaymentText, informationPrefab));
                                }
                            }
                        }
                        else
                        {
                            // Without group entries there is no countdown, so the time shows
                            // 00:00:00 and the members line is hidden.
                            mSurplusTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);     //订单默认时间为0 的情况

                            mStudentPeopleText.gameObject.SetActive(false);
                        }

                        mPurchaseName.text = jarr[i]["CourseName"].ToString();


                    }

                }




            }


            // Only the lesson tab is checked here because it is the tab shown on open, and the
            // shop panel is turned off to keep a single placeholder visible.
            if (mInformationCollectionLesson.childCount == 0)
            {
                mJumpProcessPage.gameObject.SetActive(true);
                mJumpProcessPageShop.gameObject.SetActive(false);
            }




        }




        /// <summary>
        /// 格式化时间数 时分秒
        /// </summary>
        /// <param name="totalSeconds"></param>
        /// <returns></returns>
        public string FormatTime(int totalSeconds)
        {

            // Splits seconds into zero-padded hours, minutes and seconds. For 3725: hour 1, minute
            // (3725-3600)/60 = 1, second 3725-3600-60 = 5, giving "01:01:05". Hours of 100 or more
            // print three digits.
            int hour = totalSeconds / 3600;
            string hourStr = hour < 10 ? "0" + hour.ToString() : hour.ToString();
            int minute = (totalSeconds - hour * 3600) / 60;
            string minuteStr = minute < 10 ? "0" + minute.ToString() : minute.ToString();
            int second = totalSeconds - (hour * 3600) - (minute * 60);
            string secondStr = second < 10 ? "0" + second.ToString() : second.ToString();

            return string.Format("{0}:{1}:{2}", hourStr, minuteStr, secondStr);


        }



        private void OnClickLesson()
        {

            // The scroll view's content is pointed at the visible list and its viewport at the
            // list's parent, so that scrolling moves the active tab's rows.
            mOrderInformationParent.viewport = mInformationCollectionLesson.parent as RectTransform;
            mOrderInformationParent.content = mInformationCollectionLesson as RectTransform;

            mLessonBtnText.color = new Color32(96, 193, 90, 255);
            mShopBtnText.color = Color.black;
            mInformationCollectionLesson.gameObject.SetActive(true);
            mInformationCollectionShop.gameObject.SetActive(false);

            // The other tab's placeholder is hidden first, and this tab's is shown only when the
            // list has no rows.
            mJumpProcessPageShop.gameObject.SetActive(false);

            if (mInformationCollectionLesson.childCount == 0)
            {
                mJumpProcessPage.gameObject.SetActive(true);
            }
        }



        /// <summary>
        /// 课程缺省页面的点击事件
        /// </summary>
        void OnClickBtnevent()
        {

            // The course tab is shown before this window closes itself.
            TSingleton<UIManager>.Singleton.ShowWindow<UIMainMenuTabWindow>
                    (UIWindowType.UI_MAIN_MENU_WINDOW).ShowTab(MENUTYPE.MenuState_KeCheng);

            ToBack();

        }




        private void OnClickShop()
        {

            // Same swap as the lesson tab, pointed at the shop container.
            mOrderInformationParent.viewport = mInformationCollectionShop.parent as RectTransform;
            mOrderInformationParent.content = mInformationCollectionShop as RectTransform;

            mShopBtnText.color = new Color32(96, 193, 90, 255);
            mLessonBtnText.color = Color.black;
            mInformationCollectionLesson.gameObject.SetActive(false);
            mInformationCollectionShop.gameObject.SetActive(true);
            mJumpProcessPage.gameObject.SetActive(false);
            // Like the lesson tab, the shop tab treats zero children as empty.
            if (mInformationCollectionShop.childCount == 0)
            {
                mJumpProcessPageShop.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 商城缺省页面的点击事件
        /// </summary>
        void OnClickPageShopBtnevent ()
        {
            // The main menu is looked up, not shown, so nothing happens to it if it isn't already
            // open. This window still closes.
            UIMainMenuTabWindow MainMenuTabWindow =
                TSingleton<UIManager>.Singleton
                .GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);

            if (MainMenuTabWindow != null)
            {
                MainMenuTabWindow.ShowTab(MENUTYPE.MenuState_KeCheng);
            }
            // The discussion panel is only opened when the main menu and its panel both exist.
            if (MainMenuTabWindow != null && MainMenuTabWindow.mUILessonDiscussPanel != null)
            {
                MainMenuTabWindow.mUILessonDiscussPanel.OpenAllPanel();
            }
            ToBack();
        }



        /// <summary>
        /// Counts down once per second on real frame time and writes the remaining time after each
        /// tick. Starting from 2, it shows 00:00:01, then 00:00:00, then the timeout status. A
        /// start value of 0 or less skips the loop and marks the order as timed out at once.
        /// </summary>
        IEnumerator OpenTimer(int timer, Text timerText, Text actualPaymentText, Transform obj)
        {

            while (timer > 0)
            {
                yield return new WaitForSeconds(1);
                timer--;

                timerText.text = FormatTime(timer);
            }

            if (timer <= 0)
            {

                actualPaymentText.text = "订单已超时";

                timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);

            }

        }







        /// <summary>
        /// The id is stored in TradeNo before the details window is shown and handed the id.
        /// </summary>
        private void OnClickdetailedInformation(string orderDetails)
        {

            TradeNo = orderDetails;


            UIMyBooksOrderWindow RefreshMine = TSingleton<UIManager>.Singleton.ShowWindow<UIMyBooksOrderWindow>
            (UIWindowType.UI_MYBOOKS_ORDER_WINDOW);

            RefreshMine.OnRefreshMine(TradeNo);

        }




        void OnClickBack()
        {
            ToBack();
        }







    }

}
