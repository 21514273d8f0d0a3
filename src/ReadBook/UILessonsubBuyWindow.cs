/*
 * Runs a course purchase screen. OnRefresh is the entry point: it stores the price, audition and
 * group flags and, on the first load, requests advertisement data. ReadJsonPicture handles that
 * reply: it fills ClassificationList and PaymentMode, loads the long image or images, and picks
 * which of the buy, group-buy and details panels is visible. The buy buttons lead to
 * OnBuyLessonFenlei, which opens UIMyBooksOrderWindow with AdreviewStringID, courseID and
 * GroupIDIndex; when PaymentMode is not "1", a course must first be picked in the rows built by
 * OpenClassPrice and OnclickPay. PaymentMethodEvent takes a trade number and requests WeChat pay
 * parameters, CountdownPay then queries the order once, and QueryPay reloads course data on
 * success. InitUI must run before OnRefresh, and OnRefresh before OnBackEvent, because each relies
 * on references the earlier one caches.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// Canvas_lessonsubbuy
    /// 购买课程界面
    /// </summary>
    public class UILessonsubBuyWindow : SolreLor.WWindow
    {
        public const string PrefabName = "Canvas_lessonsubbuy";
        //商品
        private Transform ItemParent;
        //原价文本
        private Text textRawPrice;
        //现价文本
        private Text textDiscountPrice;

        /// <summary>
        /// Label next to the current price; OnRefresh sets it to one of two words depending on the
        /// student VIP level.
        /// </summary>
        private Text btn_tryText;
        //商品分类
        private JArray ClassificationList;
        //正常购买
        private Transform buy;
        //拼团
        private Transform GroupBuying;
        //详情标题
        private Transform ParticularsTitle;
        //微信支付
        private Button btnWeChat;
        //购买课程
        private Button btn_buy;
        //试学
        private Button btn_try;
        // 退出
        private Button btn_Exit;
        //去上课
        private Button btnGoPlay;
        //详情
        private Button Particulars;
        //后台长图
        private RawImage bgBuyKippe;
        //课程分类克隆实体
        private Transform item_templateclass;
        //课程分类
        private Transform TitleClaLess;
        /// <summary>
        /// Rows cloned by OpenClassPrice. They are destroyed at the start of its next call but not
        /// removed from the list, so the null check there skips entries that Unity already
        /// destroyed.
        /// </summary>
        private List<GameObject> mChechList = new List<GameObject>();
        /// <summary>
        /// Hidden in InitUI and hidden again after a successful payment in QueryPay.
        /// </summary>
        private Transform confirm;
        /// <summary>
        /// Parent passed when creating the details window in OnClickParticulars.
        /// </summary>
        private Transform mUIWindowRoot;
        /// <summary>
        /// Select buttons of the class rows, rebuilt on each OpenClassPrice. ExitBtnEvent,
        /// OnclickPay and a failed pay reply reset their look through this list.
        /// </summary>
        public List<Button> btnArray;
        /// <summary>
        /// Filled from GameDataManager only when OnRefresh was called with IsGroup true.
        /// </summary>
        private List<AddCourseAdvertising> dataGroup;//已经有课程的广告数据及分享活动
        int i;
        /// <summary>
        /// A value of 0 means no course is selected, and OnBuyLessonFenlei refuses to continue in
        /// that case unless PaymentMode is "1".
        /// </summary>
        private int courseID;//被选中的课程 ID
        /// <summary>
        /// Kept so that CountdownPay queries the same order that PaymentMethodEvent started.
        /// </summary>
        private string TradeNoStr;
        /// <summary>
        /// Advertisement id from OnRefresh. It is sent to the server, compared against literal
        /// values in ReadJsonPicture to pick panels, and passed on to the order window.
        /// </summary>
        private string AdreviewStringID;
        /// <summary>
        /// Set to false in InitUI; while it is false, OnRefresh performs the full load instead of
        /// only resetting the scroll position.
        /// </summary>
        private bool PictureFlag = false;
        //支付选项：课程购买方式 1 打包全部购买，2 选择课程分类购买
        private string PaymentMode;
        //会员挡位
        private string VipLevelIndex;
        //试听视频
        private string AuditionIndex;
        //是否团购
        private bool IsGroupIndex;
        //拼团ID
        private string GroupIDIndex;
        //购买成功刷新我的课程界面
        private bool ISBuySucess = false;

        /// <summary>
        /// Caches child references and wires the button listeners. It also hides the row template,
        /// the class header, the confirm panel, the WeChat button and the details elements until
        /// data decides otherwise.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            if (mChechList == null)
            {
                mChechList = new List<GameObject>();
            }
            mChechList.Clear();
            this.PictureFlag = false;
            btnArray = new List<Button>();
            // GameObject.Find returns null when the path is missing, so reading transform here
            // would throw if the root canvas is absent.
            mUIWindowRoot = GameObject.Find("mCanvas/mUIWindowRoot").transform;
            // 背景
            bgBuyKippe = CanvasManager.FindGameObj<RawImage>(transform, "bgBuyKippe");
            // 返回
            Button btnBack = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            // OnBackEvent is also added to this same button further down. UnityEvent calls
            // listeners in the order they were added, so OnReturn runs first and then OnBackEvent.
            btnBack.onClick.AddListener(OnReturn);

            //课程分类去上课
            btnGoPlay = CanvasManager.FindGameObj<Button>(transform, "btnGoPlay");
            btnGoPlay.onClick.AddListener(OnBuyLessonFenlei);
            //课程分类克隆实体
            item_templateclass = CanvasManager.FindGameObj<Transform>(transform, "BookList");
            // Only clones of this template are shown; the template itself stays hidden and serves
            // as the parent reference for new rows.
            item_templateclass.gameObject.SetActive(false);
            //课程分类表头
            TitleClaLess = CanvasManager.FindGameObj<Transform>(transform, "TitleCla");
            TitleClaLess.gameObject.SetActive(false);
            // 退出
            btn_Exit = CanvasManager.FindGameObj<Button>(transform, "Exit");
            btn_Exit.onClick.AddListener(ExitBtnEvent);
            //提示
            confirm = CanvasManager.FindGameObj<Transform>(transform, "confirm");
            confirm.gameObject.SetActive(false);
            // 购买课程
            btn_buy = CanvasManager.FindGameObj<Button>(transform, "btn_buy");
            btn_buy.onClick.AddListener(OnBuyLesson);
            //接受购买成功提示
            Button btnConfirm = CanvasManager.FindGameObj<Button>(transform, "btn_confirm");
            btnConfirm.onClick.AddListener(OnBuyconfirm);
            // 试学课程
            btn_try = CanvasManager.FindGameObj<Button>(transform, "btn_try");
            btn_try.onClick.AddListener(OpenClassPrice);
            // 返回
            btnBack.onClick.AddListener(OnBackEvent);
            //微信支付
            btnWeChat = CanvasManager.FindGameObj<Button>(transform, "btnWeChat");
            btnWeChat.gameObject.SetActive(false);
            //返回课程选择
            CanvasManager.FindGameObj<Button>(transform, "btn_backTitleCla").onClick.AddListener(OnClickTitleCla);

            ISBuySucess = false;

            //详情
            Particulars = CanvasManager.FindGameObj<Button>(transform, "Particulars");
            Particulars.onClick.AddListener(OnClickParticulars);
            Particulars.gameObject.SetActive(false);
            ParticularsTitle = CanvasManager.FindGameObj<Transform>(transform, "ParticularsTitle");
            ParticularsTitle.gameObject.SetActive(false);
        }
        private void OnClickTitleCla()
        {
            TitleClaLess.gameObject.SetActive(false);
        }
        /// <summary>
        /// Hides the class list every time the window is shown, so it never opens on a stale list.
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            TitleClaLess.gameObject.SetActive(false);
        }

        void OnClickParticulars()
        {
            SolreLor.WObject.Create<UIVacationActivitiesWindow>(UIWindowType.UI_VACATION_ACTIVITIES_WINDOW, mUIWindowRoot).Show();
        }

        /// <summary>
        /// 试听
        /// </summary>
        private void OnAudition()
        {
            LogUtils.Log("试听");
            Utils.SwitchOrientation(ScreenOrientation.LandscapeLeft);
            VideoPlayerWindow.ShowParam showParam = new VideoPlayerWindow.ShowParam();
            showParam.url = AuditionIndex;
            showParam.showSkin = true;
            showParam.startedShow = false;
            showParam.onBackClick = (player) =>
            {
                Utils.SwitchOrientation(ScreenOrientation.Portrait);
                SolreLor.TSingleton<SolreLor.UIManager>.Singleton.HideWindows<VideoPlayerWindow>(true);
            };
            SolreLor.TSingleton<SolreLor.UIManager>.Singleton.ShowWindow<VideoPlayerWindow>(UIWindowType.UI_VIDEO_PLAYER_WINDOW, showParam);
        }
        /// <summary>
        /// 提示
        /// </summary>
        /// <param name="str"></param>
        private void SetAlertStr(string str)
        {
            SolreLor.DialogBox.Show(SolreLor.DIALOG_BOTTON_TYPE.CONFIRM, (SolreLor.DIALOG_BOTTON_TYPE type, object[] param) =>
            {
                LogUtils.Log(str);
                if (type == SolreLor.DIALOG_BOTTON_TYPE.CONFIRM && ISBuySucess)
                {
                    SolreLor.TSingleton<SolreLor.UIManager>.Singleton.ShowWindow<UIAdditiveGroupWindow>(UIWindowType.UI_ADDITIVE_GROUP_WINDOW);
                    ISBuySucess = false;
                }
                ISBuySucess = false;
                SolreLor.TSingleton<SolreLor.UIManager>.Singleton.HideWindows<UIMyBooksOrderWindow>(true);
            }, new string[] { "系统提示", str, "确定" });
        }
        /// <summary>
        /// 返回
        /// </summary>
        private void OnBackEvent()
        {
            courseID = 0;
            buy.gameObject.SetActive(true);
            ToBack();
            this.ItemParent.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 显示课程分类
        /// </summary>
        void OpenClassPrice()
        {
            i++;
            if (mChechList != null)
            {
                for (int i = 0; i < mChechList.Count; i++)
                {
                    if (mChechList[i] != null)
                        Destroy(mChechList[i].gameObject);
                }
            }

            LogUtils.Log("changdu:" + (ClassificationList == null ? "0" : ClassificationList.Count.ToString()));
            if (ClassificationList != null)
            {
                if (PaymentMode == "2")
                {
                    TitleClaLess.gameObject.SetActive(true);
                    if (btnArray != null)
                        btnArray.Clear();
                    for (int i = 0; i < ClassificationList.Count; i++)
                    {
                        Transform itemTransform = SolreLor.TSingleton<SolreLor.RPrefab>.Singleton.Instantiate(item_templateclass.gameObject, item_templateclass.parent.transform, "").transform;
                        itemTransform.gameObject.SetActive(true);
                        mChechList.Add(itemTransform.gameObject);
                        CanvasManager.FindGameObj<Text>(itemTransform, "LessonName").text = ClassificationList[i]["CourseName"].ToString();
                        // Drops the first two characters of the raw price text. OnRefresh writes
                        // that text as "原价" plus the price, so "原价99" becomes "99".
                        CanvasManager.FindGameObj<Text>(itemTransform, "OriginalPriceText").text = (textRawPrice.text.Substring(2));
                        //返回课程ID
                        CanvasManager.FindGameObj<Transform>(itemTransform, "ID").gameObject.name = ClassificationList[i]["Id"].ToString();
                        Button BtnSelect = itemTransform.Find("BtnSelect").GetComponent<Button>();
                        BtnSelect.onClick.RemoveAllListeners();
                        // BtnSelect is a fresh local on each pass, so every listener passes its
                        // own row's button rather than the last one created.
                        BtnSelect.onClick.AddListener(delegate () { OnclickPay(BtnSelect.gameObject); });
                        btnArray.Add(BtnSelect);
                    }
                }
                else
                {
                    OnBuyLesson();
                }
            }

        }
        /// <summary>
        /// 购买课程
        /// </summary>
        void OnBuyLesson()
        {
            OnBuyLessonFenlei();
        }

        void OnBuyconfirm()
        {
            OnBuyLessonFenlei();
        }
        /// <summary>
        /// 退出
        /// </summary>
        void ExitBtnEvent()
        {
            courseID = 0;
            for (int i = 0; i < btnArray.Count; i++)
            {
                btnArray[i].GetComponent<Image>().enabled = true;
                btnArray[i].transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
            TitleClaLess.gameObject.SetActive(false);
        }
        /// <summary>
        /// 选择课程分类
        /// </summary>
        void OnclickPay(GameObject obj)
        {
            for (int i = 0; i < btnArray.Count; i++)
            {
                btnArray[i].GetComponent<Image>().enabled = true;
                btnArray[i].transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
            courseID = int.Parse(obj.transform.GetChild(2).gameObject.name);
            // 背景框
            obj.GetComponent<Image>().enabled = false;
            obj.transform.GetChild(0).GetComponent<Image>().enabled = true;
        }

        /// <summary>
        /// Mode "1" opens the order window with courseID as it stands, which is 0 unless a row was
        /// picked. Any other mode shows a prompt and stops while courseID is 0.
        /// </summary>
        void OnBuyLessonFenlei()
        {
            if (PaymentMode == "1")//打包全买
            {
                SolreLor.TSingleton<SolreLor.UIManager>.Singleton.ShowWindow<UIMyBooksOrderWindow>(UIWindowType.UI_MYBOOKS_ORDER_WINDOW).OnRefresh(false, null, AdreviewStringID, courseID.ToString(), GroupIDIndex);
            }
            else
            {
                if (courseID == 0)
                {
                    SetAlertStr("请选择相关课程分类就行购买使用!");
                    return;
                }
                SolreLor.TSingleton<SolreLor.UIManager>.Singleton.ShowWindow<UIMyBooksOrderWindow>(UIWindowType.UI_MYBOOKS_ORDER_WINDOW).OnRefresh(false, null, AdreviewStringID, courseID.ToString(), GroupIDIndex);
            }
        }

        /// <summary>
        /// 获取服务器支付信息
        /// </summary>
        public void PaymentMethodEvent(string TradeNo)
        {
            TradeNoStr = TradeNo;
            LogUtils.Log("下单记录ID:" + TradeNoStr);
            ResManager.Instance.SendURLData(URLS.URL_WeChatPay2, "TradeNo=" + TradeNoStr, (string jobj) =>
            {
                LogUtils.Log("微信返回数据：" + jobj);
                JObject result = JsonConvert.DeserializeObject(jobj) as JObject;
                JArray datas = result["data"] as JArray;
                if (datas.Count > 0)
                {
                    // string.Format turns a missing or null field into an empty string, so an
                    // absent WeChatPayInfo skips the launch below instead of failing.
                    var WeChatPayInfo = string.Format("{0}", datas[0]["WeChatPayInfo"]);
                    string results = string.Format("{0}", datas[0]["result"]);
                    if (results == "False")
                    {
                        SetAlertStr(string.Format("{0}", datas[0]["errorInfo"]));
                        for (int i = 0; i < btnArray.Count; i++)
                        {
                            btnArray[i].GetComponent<Image>().enabled = true;
                            btnArray[i].transform.GetChild(0).GetComponent<Image>().enabled = false;
                        }
                        TitleClaLess.gameObject.SetActive(false);
                    }
                    if (!string.IsNullOrEmpty(WeChatPayInfo))
                    {
                        JObject WeixinData = JsonConvert.DeserializeObject(WeChatPayInfo) as JObject;
                        // Passes prepayid, noncestr, timestamp and sign as one comma-joined
                        // string, in that order, to the WeChatPayment component found by name.
                        GameObject.Find("WeChatComponent").GetComponent<WeChatPayment>().WechatPay(string.Format("{0},{1},{2},{3}", WeixinData["prepayid"], WeixinData["noncestr"], WeixinData["timestamp"], WeixinData["sign"]));
                        SolreLor.NetLoader.ShowNow();
                        // The status check runs as a coroutine started through MethodManager
                        // rather than through this component.
                        MethodManager.Singleton.DoCoroutine(CountdownPay());
                    }
                }
            }, true);
        }
        /// <summary>
        /// 轮询查询订单支付
        /// </summary>
        /// <param name="json"></param>
        void QueryPay(string json)
        {
            LogUtils.Log("微信支付返回数据：" + json);
            JObject result = JsonConvert.DeserializeObject(json) as JObject;
            JArray datas = result["data"] as JArray;
            if (datas != null && datas.Count > 0)
            {
                string results = string.Format("{0}", datas[0]["result"]);
                if (results == "1")
                {
                    JArray MyLesson = datas[0]["WoDeKeCheng"] as JArray;
                    JArray AllLesson = datas[0]["CourseQuery"] as JArray;
                    GetUpdateJson(MyLesson, AllLesson);
                    SetAlertStr("支付成功。");
                    // The flag is read inside the dialog callback in SetAlertStr, so confirming
                    // this dialog opens the group window.
                    ISBuySucess = true;
                    confirm.gameObject.SetActive(false);
                }
                else if (results == "2")
                {
                    return;
                }
                else
                {
                    SetAlertStr(string.Format("支付失败{0}。", datas[0]["ErrorInfo"]));
                }
            }
            else
            {
                SetAlertStr("支付取消。");
            }
        }

        /// <summary>
        /// Pushes the new owned and full course lists into GameDataManager, then refreshes the
        /// lesson panel only if the main menu window and that panel both exist.
        /// </summary>
        void GetUpdateJson(JArray MyLesson, JArray AllLesson)
        {
            GameDataManager.Instance.ReadMyCourseData(MyLesson);
            GameDataManager.Instance.ReadAllCoursesData(AllLesson);

            UIMainMenuTabWindow mainMenu = SolreLor.TSingleton<SolreLor.UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
            if (mainMenu != null)
            {
                if (mainMenu.mUILessonDiscussPanel != null)
                {
                    mainMenu.mUILessonDiscussPanel.UpdateUI();
                }
            }
        }

        /// <summary>
        /// Waits three seconds, hides the loader and sends exactly one status query for TradeNoStr.
        /// </summary>
        IEnumerator CountdownPay()
        {
            yield return new WaitForSeconds(3);
            LogUtils.Log("下单记录ID1:" + TradeNoStr);
            SolreLor.NetLoader.HideNow();
            ResManager.Instance.SendURLData(URLS.URL_Pay_WeChatPayQuery, "TradeNo=" + TradeNoStr, QueryPay, true);
        }


        /// <summary>
        /// Along with going back, it resets the counter and the purchase-success flag so a later
        /// dialog does not open the group window.
        /// </summary>
        void OnReturn()
        {
            ToBack();
            i = 0;
            ISBuySucess = false;
        }
        /// <summary>
        /// 读取购买长图
        /// </summary>
        /// <param name="jobj"></param>
        private void ReadJsonPicture(string jobj)
        {
            LogUtils.Log("购买长图返回互动ID：" + AdreviewStringID + "   jobj =  " + jobj);
            JObject result = JsonConvert.DeserializeObject(jobj) as JObject;
            JArray datas = result["data"] as JArray;
            if (datas.Count == 0)
            {
                return;
            }
            ClassificationList = datas[0]["CourseList"] as JArray;
            PaymentMode = datas[0]["SalesWay"].ToString();
            // Ids "1", "2" and "3" hide both purchase panels; any other id shows the normal buy
            // panel. The group and "7" checks below can override this.
            if (AdreviewStringID == "3" || AdreviewStringID == "2" || AdreviewStringID == "1")
            {
                GroupBuying.gameObject.SetActive(false);
                buy.gameObject.SetActive(false);
            }
            else
            {
                GroupBuying.gameObject.SetActive(false);
                buy.gameObject.SetActive(true);
            }
            if (datas.Count > 0)
            {
                var ImageURL = datas[0]["ImageURL"].ToString();
                // Every id except "5" gets a single long image in bgBuyKippe, and the loader is
                // hidden whether that load succeeds or fails.
                if (AdreviewStringID != 5.ToString())
                {
                    SolreLor.TSingleton<SolreLor.RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(ImageURL), (string u, Texture2D texture) =>
                    {
                        bgBuyKippe.texture = texture;
                        bgBuyKippe.SetNativeSize();
                        // Moves the image down by half its height so its top edge sits at the
                        // parent origin when the pivot is centred; a 2000-pixel-tall image ends at
                        // y = -1000.
                        bgBuyKippe.transform.localPosition = new Vector3(0, -bgBuyKippe.GetComponent<RectTransform>().rect.height / 2, 0);
                        bgBuyKippe.gameObject.SetActive(true);
                        // 点击购买到收到数据，遮罩去除
                        SolreLor.NetLoader.HideNow();
                    }, null, (string result) =>
                    {
                        SolreLor.NetLoader.HideNow();
                        LogUtils.Log("下载图片失败 " + result);
                    });
                    // The loop covers childCount - 1 names. With 4 children it hides lesson_img0
                    // to lesson_img2, leaving one child out of the range.
                    for (int i = 0; i < ItemParent.childCount - 1; i++)
                    {
                        CanvasManager.FindGameObj<RawImage>(ItemParent, "lesson_img" + i).gameObject.SetActive(false);
                    }
                }
                else
                {
                    bgBuyKippe.gameObject.SetActive(false);
                    // Splits the URL before its last four characters and numbers each image from
                    // 1. For example, "a/b.png" gives "a/b" and ".png", so the loads are
                    // "a/b_1.png", "a/b_2.png" and so on, each prefixed with URLS.WEBSITE.
                    var U1 = ImageURL.Remove(0, ImageURL.Length - 4);
                    var U2 = ImageURL.Substring(0, ImageURL.Length - 4);
                    for (int i = 0; i < ItemParent.childCount - 1; i++)
                    {
                        int Index = i + 1;
                        var pic = CanvasManager.FindGameObj<RawImage>(ItemParent, "lesson_img" + i);
                        pic.gameObject.SetActive(true);
                        // Shows the waiting overlay once per image; each successful load hides it
                        // again.
                        Canvas_Waiting.Show(true, 15);
                        string url = StringUtils.LinkText(URLS.WEBSITE, U2, "_", Index.ToString(), U1);
                        SolreLor.TSingleton<SolreLor.RTexture>.Singleton.LoadImgDownLoadOrLocal(url, (string u, Texture2D texture) =>
                        {
                            pic.texture = texture;
                            pic.SetNativeSize();
                            Canvas_Waiting.Show(false, 15);
                        }, null, (string result) =>
                         {
                             LogUtils.Log("下载图片失败 " + result);
                         });
                    }
                }
            }

            // Group mode shows only the group panel. It fills the two price buttons from every
            // advertising entry with Position "3" that has deals, using deal [0] for the first
            // button and deal [1] for the second.
            if (IsGroupIndex)
            {
                buy.gameObject.SetActive(false);
                GroupBuying.gameObject.SetActive(true);
                //课程推广数据
                dataGroup = GameDataManager.Instance.GetCourseAdvertising();
                Button ThreeOrginPrice = CanvasManager.FindGameObj<Button>(transform, "ThreeOrginPrice");
                //原价数据
                Text ThreeOrginPriceText = CanvasManager.FindGameObj<Text>(ThreeOrginPrice.transform, "ThreeOrginPriceText");
                //团购价数据
                Text SpriceGroupThree = CanvasManager.FindGameObj<Text>(ThreeOrginPrice.transform, "SpriceGroupThree");
                Button FiveOrginPrice = CanvasManager.FindGameObj<Button>(transform, "FiveOrginPrice");
                //原价数据
                Text FiveOrginPriceText = CanvasManager.FindGameObj<Text>(FiveOrginPrice.transform, "FiveOrginPriceText");
                //团购价数据
                Text SpriceGroupFive = CanvasManager.FindGameObj<Text>(FiveOrginPrice.transform, "SpriceGroupFive");
                for (int i = 0; i < dataGroup.Count; i++)
                {
                    if (dataGroup[i].Position == "3")
                    {
                        if (dataGroup[i].TuanGouObj.Count > 0)
                        {
                            ThreeOrginPriceText.text = dataGroup[i].TuanGouObj[0].PeopleNum + "人团";
                            SpriceGroupThree.text = dataGroup[i].TuanGouObj[0].Price + "元";
                            // The id is copied to a local so each listener keeps the value from
                            // this pass.
                            string ThreeID = dataGroup[i].TuanGouObj[0].TGId;
                            ThreeOrginPrice.onClick.AddListener(delegate () { OnThreeOrginPrice(ThreeID); });

                            FiveOrginPriceText.text = dataGroup[i].TuanGouObj[1].PeopleNum + "人团";
                            SpriceGroupFive.text = dataGroup[i].TuanGouObj[1].Price + "元";
                            string FiveID = dataGroup[i].TuanGouObj[1].TGId;
                            LogUtils.Log(dataGroup[i].TuanGouObj[1].TGId);
                            FiveOrginPrice.onClick.AddListener(delegate () { OnFiveOrginPrice(FiveID); });
                        }
                    }
                }
                // Returning here skips the panel choices below, so the id "7" details view does
                // not apply in group mode.
                return;
            }
            else if (AdreviewStringID == "3" || AdreviewStringID == "2" || AdreviewStringID == "1")
            {
                GroupBuying.gameObject.SetActive(false);
                ParticularsTitle.gameObject.SetActive(false);
                buy.gameObject.SetActive(false);
            }
            else
            {
                buy.gameObject.SetActive(true);
                ParticularsTitle.gameObject.SetActive(false);
                GroupBuying.gameObject.SetActive(false);
            }
            // Id "7" overrides the earlier choice: it hides both purchase panels and shows the
            // details title and button.
            if (AdreviewStringID == "7")
            {
                GroupBuying.gameObject.SetActive(false);
                buy.gameObject.SetActive(false);
                ParticularsTitle.gameObject.SetActive(true);
                Particulars.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Stores the chosen group id for the order window. Because it goes through
        /// OnBuyLessonFenlei, a PaymentMode other than "1" still needs a selected course.
        /// </summary>
        void OnThreeOrginPrice(string GroupID)
        {
            GroupIDIndex = GroupID;
            OnBuyLessonFenlei();
            LogUtils.Log("二人拼团ID：" + GroupID);
        }

        void OnFiveOrginPrice(string GroupID)
        {
            GroupIDIndex = GroupID;
            OnBuyLessonFenlei();
            LogUtils.Log("三人拼团ID：" + GroupID);
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void OnRefresh(string ID, string textDiscountPriceID, string textRawPriceID, string VipLevel, string Audition, bool IsGroup)
        {
            //商品按钮
            buy = CanvasManager.FindGameObj<Transform>(transform, "buy");
            // Stays hidden until ReadJsonPicture decides which panel to show.
            buy.gameObject.SetActive(false);

            //拼团按钮
            GroupBuying = CanvasManager.FindGameObj<Transform>(transform, "GroupBuying");

            IsGroupIndex = IsGroup;

            //试听视频
            AuditionIndex = Audition;

            //等级
            VipLevelIndex = textDiscountPriceID;
            //试听
            Button btn_buyAudition = CanvasManager.FindGameObj<Button>(transform, "buyAudition");
            // Removing the old listeners first keeps a single OnAudition handler across repeated
            // refreshes.
            btn_buyAudition.onClick.RemoveAllListeners();
            btn_buyAudition.onClick.AddListener(OnAudition);
            bgBuyKippe.gameObject.SetActive(false);

            if (AuditionIndex == null)
            {
                btn_buyAudition.gameObject.SetActive(false);
            }

            if (!PictureFlag)//没成功渲染课程时
            {
                AdreviewStringID = ID;
                LogUtils.Log("AdreviewStringID" + AdreviewStringID);
                Canvas_Waiting.Show(true, 15);
                ItemParent = CanvasManager.FindGameObj<Transform>(transform, "ContentBuy");
                // ReadJsonPicture receives the reply and uses AdreviewStringID and ItemParent,
                // which are set just above.
                ResManager.Instance.SendURLData(URLS.URL_HomePage_Advertisement, "AdvertisingId=" + ID, ReadJsonPicture, true);

                textRawPrice = CanvasManager.FindGameObj<Text>(transform, "textRawPrice");
                textDiscountPrice = CanvasManager.FindGameObj<Text>(transform, "textDiscountPrice2");
                btn_tryText = CanvasManager.FindGameObj<Text>(transform, "btn_tryText");

                textDiscountPrice.text = textDiscountPriceID;
                // A StudentVipLevel other than "1" labels the price "现价" and hides the raw-price
                // row. Level "1" labels it "折扣价" and writes "原价" plus the raw price, which
                // OpenClassPrice later trims by two characters.
                if (GameDataManager.Instance.GetDefsData().StudentVipLevel != 1.ToString())
                {
                    btn_tryText.text = "现价";
                    textRawPrice.gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    btn_tryText.text = "折扣价";
                    textRawPrice.text = "原价" + textRawPriceID;
                }
            }
            else
            {
                // Once pictures have been loaded, a refresh only finds the content again and
                // scrolls it back to the top.
                ItemParent = CanvasManager.FindGameObj<Transform>(transform, "ContentBuy");
                this.ItemParent.transform.localPosition = Vector3.zero;
            }
        }

    }
}
