/*
 * Lists the user's point records in two tabs by filtering one fetched list on Category: 0 for the
 * detail tab and 1 for the deduction tab. AfterShow asks CommonReqUtil for consumption data, and
 * its callback stores the full list, shows the jifen balance and opens the detail tab. Each tab
 * handler refills mGelunbilistTemp, sets ConsumptionType, toggles the empty prompt and the tab
 * visuals, then calls createItem. OnGetItemByIndex builds each visible row from that filtered
 * list. The header also opens the points mall in a web panel and the rules window.
 */
using SolreLor;
using MessageData;
using MessageData.ReqConsumptionJsonTypes;
using System.Collections.Generic;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 我的金币流转
    /// </summary>
    public class UIIntegralDetails : WWindow
    {
        private Transform mUI_help;
        private Transform mTop;
        /// <summary>
        ///返回上一级
        /// </summary>
        private Button mbtn_back;
        /// <summary>
        /// 规则说明按鈕
        /// </summary>
        private Button mRuleBtn;
        /// <summary>
        /// 跳转优惠商城
        /// </summary>
        private Button mGoMall;
        /// <summary>
        /// 消费明细
        /// </summary>
        private Transform mDetailed;
        /// <summary>
        /// 消费扣款记录
        /// </summary>
        private Transform mDeduction;
        /// <summary>
        /// 当前积分
        /// </summary>
        private Text mGoldNumber;
        /// <summary>
        /// 消费明细替代
        /// </summary>
        private Button mDetailedText;
        /// <summary>
        /// 消费扣款替代
        /// </summary>
        private Button mDeductionText;
        private Button mUIHelpBtn;

        private LoopListView2 mMyLoopList;
        /// <summary>
        /// Full record list from the last consumption reply; it is null until the callback stores
        /// it.
        /// </summary>
        private List<Gelunbilist> mGelunbilist;
        /// <summary>
        /// Rows for the current tab only. The list view reads from it, so it must be refilled
        /// before createItem runs.
        /// </summary>
        private List<Gelunbilist> mGelunbilistTemp;
        /// <summary>
        /// 0= 消费明细 1=扣款记录
        /// </summary>
        private int ConsumptionType;
        /// <summary>
        /// Shown when the current tab has no rows.
        /// </summary>
        private Transform mNoPrompt;
        private Transform mDetailed_Line;
        private Transform mDeduction_Line;
        protected override void InitUI()
        {
            base.InitUI();
            mGelunbilistTemp = new List<Gelunbilist>();
            mTop = transform.Find("ui_Center/top");
            mbtn_back = mTop.Find("btn_back").GetComponent<Button>();
            mRuleBtn = mTop.Find("Rulebtn").GetComponent<Button>();
            mGoMall = mTop.Find("bg/gomall").GetComponent<Button>();
            mGoldNumber = mTop.Find("bg/title/number").GetComponent<Text>();
            mDetailed = transform.Find("Btnpanel/Detailed");
            mDetailedText = mDetailed.transform.Find("Text").GetComponent<Button>();
            mDeduction = transform.Find("Btnpanel/Deduction");
            mDeductionText = mDeduction.transform.Find("Text").GetComponent<Button>();
            mMyLoopList = transform.Find("Scroll View").GetComponent<LoopListView2>();
            mUI_help = transform.Find("ui_help");
            mUIHelpBtn = mUI_help.Find("top2/btn_back").GetComponent<Button>();

            mNoPrompt = transform.Find("Btnpanel/NoPrompt");
            mDetailed_Line = mDetailed.transform.Find("Detailed_Line");
            mDeduction_Line = mDeduction.transform.Find("Deduction_Line");
            mUI_help.gameObject.SetActive(false);
            // Both underlines start hidden; the first tab call shows one of them.
            mDetailed_Line.gameObject.SetActive(false);
            mDeduction_Line.gameObject.SetActive(false);


            // When this global flag is set, the mall button is hidden. The null check skips a node
            // without a Button.
            if (HotFixGlobal.IsIOSReview)
            {
                if (mGoMall != null)
                {
                    mGoMall.gameObject.SetActive(false);
                }
            }
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // The list fills only after the request finishes; both tab handlers read mGelunbilist,
            // so a tab tap before that finishes shows no rows.
            CommonReqUtil.ReqConsumption(Native.Singleton.Token, () =>
            {
                // A reply without data leaves mGelunbilist, the balance and the shown rows as they
                // were.
                if (GameData.Singleton.GetConsumption.data == null)
                {
                    LogUtils.LogError("GameData.Singleton.GetConsumption.data==null");
                    return;
                }
                mGelunbilist = GameData.Singleton.GetConsumption.data.gelunbilist;
                if (mGelunbilist == null)
                {
                    LogUtils.LogError("GameData.Singleton.GetConsumption.data.gelunbilist==null");
                    return;
                }
                // An empty jifen keeps whatever balance text is already shown.
                if (!string.IsNullOrEmpty(GameData.Singleton.GetConsumption.data.jifen))
                {
                    mGoldNumber.text = GameData.Singleton.GetConsumption.data.jifen;
                }
                // Each reply opens on the detail tab, whichever tab was selected before.
                OnDetailed();
            });

            // Hides the empty prompt once the request is sent. The tab handlers set it again from
            // the filtered count.
            mNoPrompt.gameObject.SetActive(false);
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mbtn_back.onClick.AddListener(OnBack);
            mRuleBtn.onClick.AddListener(OnRuleBtn);
            mGoMall.onClick.AddListener(OnOpenMall);
            mDeductionText.onClick.AddListener(OnDeduction);
            mDetailedText.onClick.AddListener(OnDetailed);
            mUIHelpBtn.onClick.AddListener(OnClickHelpClose);
        }

        private void OnDetailed()
        {
            // Keeps Category 0 records in list order, so categories 0, 1, 0 give two rows.
            ConsumptionType = 0;
            mGelunbilistTemp.Clear();
            for (int i = 0; mGelunbilist != null && i < mGelunbilist.Count; i++)
            {
                if (mGelunbilist[i].Category == 0)
                {
                    mGelunbilistTemp.Add(mGelunbilist[i]);
                }
            }
            //没有数据
            if (mGelunbilistTemp.Count == 0)
            {
                mNoPrompt.gameObject.SetActive(true);
            }
            else
            {
                mNoPrompt.gameObject.SetActive(false);
            }
            GetIsActive(false);
            createItem();
        }
        private void OnDeduction()
        {
            // Same filter as OnDetailed but for Category 1, and ConsumptionType 1 is passed on to
            // every row.
            ConsumptionType = 1;
            mGelunbilistTemp.Clear();
            for (int i = 0; mGelunbilist != null && i < mGelunbilist.Count; i++)
            {
                if (mGelunbilist[i].Category == 1)
                {
                    mGelunbilistTemp.Add(mGelunbilist[i]);
                }
            }
            if (mGelunbilistTemp.Count == 0)
            {
                mNoPrompt.gameObject.SetActive(true);
            }
            else
            {
                mNoPrompt.gameObject.SetActive(false);
            }
            GetIsActive(true);
            createItem();
        }
        /// <summary>
        /// 切换背景和按鈕状态
        /// </summary>
        /// <param name="ISacive"></param>
        private void GetIsActive(bool ISacive)
        {
            // true means the deduction tab is selected: the detail text button and deduction
            // underline show, while the deduction text button and detail underline hide. false is
            // the reverse, so the selected tab's own text button is never shown.
            mDetailedText.gameObject.SetActive(ISacive);
            mDeduction_Line.gameObject.SetActive(ISacive);
            mDeductionText.gameObject.SetActive(!ISacive);
            mDetailed_Line.gameObject.SetActive(!ISacive);
        }
        private void OnOpenMall()
        {
            Utils.IsHaveLogin(() =>
            {
                // Runs only inside the IsHaveLogin callback. It builds the mall address from
                // URLS.GLENNMAL and "stuid=" plus the last user id, joined by
                // StringUtils.LinkText.
                string tempStr = URLS.GLENNMAL;

                string urldata = "stuid={0}";
                string StrParam = StringUtils.LinkText(tempStr,
                string.Format(urldata, SystemPrefs.Current().lastUserId)
                );
                UIManager.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam()
                {
                    CoureName = "积分商城",
                    WebUrl = StrParam,
                    ISmall = true
                });
            }, false);
        }

        private void OnRuleBtn()
        {
            UIManager.Singleton.ShowWindow<UIntegralDescriptionWindow>(UIWindowType.UI_DESCRIPTIONWINDOW);
        }
        private void OnBack()
        {
            // After leaving, any WebCommonPanel returned by GetWindow is told to OpenSelectView;
            // the null check skips this when none is returned.
            ToBack();
            var temp_WebCommonPanel = UIManager.Singleton.GetWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL);
            if (temp_WebCommonPanel != null)
            {
                temp_WebCommonPanel.OpenSelectView();
            }
        }
        private void OnClickHelpClose()
        {
            mUI_help.gameObject.SetActive(false);
        }
        private void createItem()
        {
            // The first call sets up the list with the row count and item callback. Later calls
            // redraw the shown rows when the count is unchanged, or set the new count so rows are
            // added or dropped.
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(mGelunbilistTemp.Count, OnGetItemByIndex, null);
            }
            else
            {
                if (mMyLoopList.ItemTotalCount == mGelunbilistTemp.Count)
                {
                    mMyLoopList.RefreshAllShownItem();
                }
                else
                {
                    mMyLoopList.SetListItemCount(mGelunbilistTemp.Count, true);
                }
            }
        }
        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Indexes outside the filtered rows return null instead of an item.
            if (index < 0 || index >= mGelunbilistTemp.Count)
            {
                return null;
            }
            // Takes an item by the "SystemNotification" prefab name and attaches
            // ItemRecordsConsumption, which receives the record and the tab type.
            LoopListViewItem2 item = loopList.NewListViewItem("SystemNotification");
            ItemRecordsConsumption comp = WObject.Create<ItemRecordsConsumption>(item.gameObject);
            comp.InitItem(loopList, index, mGelunbilistTemp[index], ConsumptionType);
            return item;
        }

    }
}
