/*
 * Runs the weekly sign-in screen: a row of present buttons and a progress bar driven by the
 * daily-task reply, plus a task list whose go buttons start sign-in, sharing or inviting. InitUI
 * caches nodes and wires the present and task buttons, and AddEvent wires the header buttons.
 * AfterShow sends the task request, and its reply in ReadJsonData sets the count text, the bar,
 * the done marks and which present button is enabled and pulsing. A sign-in request, from a
 * present button or the first task's go button, ends in ReadJsData, which redraws the same items
 * for the count plus one and opens the reward box. SignNumber, IsCheck and the two reward amounts
 * are stored by ReadJsonData, and the later handlers rely on that first reply having arrived.
 */
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 每日任務
    /// </summary>
    public class UIDailyTasksWindowNew : WWindow
    {
        /// <summary>
        /// Points for a sign-in, kept as the raw text of the reply's jifen field and parsed with
        /// int.Parse only when the reward box opens.
        /// </summary>
        private string SignSucess;
        /// <summary>
        /// Days signed this week as text. It also serves as a key into mmPresentBtn, because the
        /// keys are child indexes written as strings.
        /// </summary>
        private string SignNumber;
        private Button mButtonHelpBack;

        private Button mBtnBack;
        private GameObject mObjHelp;
        private Button mRulebtn;
        /// <summary>
        /// 任务面板
        /// </summary>
        private Transform mObjectSetBtn;
        /// <summary>
        /// 打卡按钮
        /// </summary>
        private List<GameObject> mDasikObj;
        /// <summary>
        /// 进度条
        /// </summary>
        private Scrollbar mScrollbar;
        private Transform mPresent;
        private Text mSignText;
        /// <summary>
        /// Present buttons keyed "0", "1" and so on by child index. After n sign-ins, button n is
        /// the next one to claim and button n-1 is today's.
        /// </summary>
        private Dictionary<string, Button> mmPresentBtn;
        /// <summary>
        /// One bar step, about 1/12. A count of n days fills 2n-1 steps.
        /// </summary>
        private float ProgressValue;
        private string SignShareSucess;
        /// <summary>
        /// True once today's sign-in is known, from boolIsQianDao or from a successful ReadJsData.
        /// OnSignSucess checks it before sending another request.
        /// </summary>
        private bool IsCheck;
        /// <summary>
        /// These fields hold the whole days since the time stored in UserPrefs, computed when
        /// sharing. mSday keeps its last value, null at first, when that text fails to parse.
        /// </summary>
        private System.DateTime resultTime;
        System.TimeSpan ts;
        string mSday;
        protected override void InitUI()
        {
            base.InitUI();
            mDasikObj = new List<GameObject>();
            mmPresentBtn = new Dictionary<string, Button>();
            ProgressValue = 0.083333336f;
            //打卡 分享 邀請
            mObjHelp = transform.Find("ui_help").gameObject;
            mObjHelp.SetActive(false);
            mButtonHelpBack = mObjHelp.transform.Find("top2/btn_back").GetComponent<Button>();
            mRulebtn = transform.Find("ui_Center/top/Rulebtn").GetComponent<Button>();
            mObjectSetBtn = transform.Find("DaTaskPanel/PanelDaily/TaskPanel/Scroll View/Viewport/ObjectSetBtn");
            mBtnBack = transform.Find("ui_Center/top/btn_back").GetComponent<Button>();
            mScrollbar = transform.Find("ui_Center/Panel/ScrollbarTitle").GetComponent<Scrollbar>();
            // The bar stays empty until the task reply sizes it.
            mScrollbar.size = ProgressValue * 0;
            mPresent = transform.Find("ui_Center/Panel/present");
            mSignText = transform.Find("ui_Center/Panel/Text").GetComponent<Text>();
            // Every present child needs a Button. They start disabled, so none responds until
            // ReadJsonData enables the one matching the count.
            for (int i = 0; i < mPresent.childCount; i++)
            {
                Button btn = mPresent.GetChild(i).GetComponent<Button>();
                btn.enabled = false;
                mmPresentBtn.Add(i.ToString(), btn);
                // btn is declared inside the loop, so each listener captures its own button.
                btn.onClick.AddListener(() => { OnSignSucess(btn); });
            }
            // 活动签到 活动分享 活动邀请
            for (int i = 0; i < mObjectSetBtn.childCount; i++)
            {
                mDasikObj.Add(mObjectSetBtn.GetChild(i).Find("Select").gameObject);
                // The first row's Select mark gets OnClickSignTitle, so tapping the done mark only
                // shows the already-signed toast.
                mDasikObj[0].gameObject.GetComponent<Button>().onClick.AddListener(OnClickSignTitle);
                Button btn_go = mObjectSetBtn.GetChild(i).Find("GoTask").GetComponent<Button>();
                // A for-loop variable is shared by all iterations, so this copy gives each lambda
                // its own index. Without it, every go button would pass the final count.
                int temp = i;
                btn_go.onClick.AddListener(() => { OnClickEvent(temp); });
            }
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // The request is sent on every show, so returning to the window refreshes the state.
            GetTaskData();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnBack.onClick.AddListener(OnReturn);
            mRulebtn.onClick.AddListener(OnClickHelp);
            mButtonHelpBack.onClick.AddListener(OnClickHelpBack);
        }
        #region 网络请求
        /// <summary>
        /// 获取任务信息
        /// </summary>
        private void GetTaskData()
        {
            ResManager.Instance.SendURLData(URLS.URL_DailyTasks, "StuId=" + SystemPrefs.Current().lastUserId, ReadJsonData, true);
        }
        /// <summary>
        /// 解析任务数据
        /// </summary>
        /// <param name="data"></param>
        private void ReadJsonData(string data)
        {
            // Reads data.intQianDaoCount, boolIsQianDao, boolIsFenXiang, jifen and fxjifen. If a
            // key is absent, the indexer yields null and ToString throws.
            JObject jb = JsonConvert.DeserializeObject(data) as JObject;
            SignNumber = jb["data"]["intQianDaoCount"].ToString();
            mSignText.text = "本周已累计签到" + SignNumber + "天";
            // Stops any pulse left by an earlier reply and sets every present button back to
            // disabled and normal scale before the new state is applied.
            for (int i = 0; i < mmPresentBtn.Count; i++)
            {
                LeanTween.pause(mmPresentBtn[i.ToString()].gameObject);
                mmPresentBtn[i.ToString()].enabled = false;
                mmPresentBtn[i.ToString()].gameObject.transform.localScale = Vector3.one;
            }
            // Bar size is 2n-1 steps: n=1 gives 1/12, n=3 gives 5/12 and n=6 gives 11/12. The n=1
            // branch matches the general formula.
            if (int.Parse(SignNumber) == 1)
            {
                mScrollbar.size = ProgressValue;
            }
            else
            {
                mScrollbar.size = ProgressValue * (int.Parse(SignNumber) + (int.Parse(SignNumber) - 1));
            }
            //签到
            string issign = jb["data"]["boolIsQianDao"].ToString();
            // A JSON boolean prints as "True" or "False" through JToken.ToString, hence the text
            // comparison.
            if (issign == "True")
            {
                IsCheck = true;
                // Signed today with n days counted, so today's present is index n-1; for example,
                // n=3 enables button "2". Its click then only shows the toast because IsCheck is
                // true.
                int temp = int.Parse(SignNumber) - 1;
                mmPresentBtn[temp.ToString()].enabled = true;
                mDasikObj[0].gameObject.SetActive(true);
            }
            else
            {
                IsCheck = false;
                mDasikObj[0].gameObject.SetActive(false);
            }
            //分享
            string isshare = jb["data"]["boolIsFenXiang"].ToString();
            if (isshare == "True")
            {
                mDasikObj[1].gameObject.SetActive(true);
            }
            else
            {
                mDasikObj[1].gameObject.SetActive(false);
            }
            //邀请
            string Isinvite = jb["data"]["boolIsYaoQing"].ToString();
            //签到和分享的奖励积分
            SignSucess = jb["data"]["jifen"].ToString();
            SignShareSucess = jb["data"]["fxjifen"].ToString();
            // Not signed yet, so button n is next. For example, n=3 enables "3" and pulses it to
            // scale 1.5 over 0.5 s and back. ContainsKey skips this once the count passes the last
            // present.
            if (mmPresentBtn.ContainsKey(SignNumber) && issign == "False")
            {
                mmPresentBtn[SignNumber].enabled = true;
                LeanTween.scale(mmPresentBtn[SignNumber].gameObject, Vector3.one * 1.5f, 0.5f).setLoopPingPong();
            }
        }
        private void ReadJsData(string js)
        {
            LogUtils.Log("返回数据:" + js);
            // An empty reply counts as failure and leaves the screen unchanged.
            if (js == null || js == "")
            {
                Toast.Show("签到失败");
                return;
            }
            JObject jb = JsonConvert.DeserializeObject(js) as JObject;
            // In this reply data is an array, and only the first element's result is read.
            string reslt = jb["data"][0]["result"].ToString();
            if (reslt == "True")
            {
                // Shows the state for n+1 days; for example, n=2 becomes 3 days and 5/12 of the
                // bar. SignNumber itself stays n, so the pause and scale reset apply to button n,
                // the one ReadJsonData made pulse.
                LeanTween.pause(mmPresentBtn[SignNumber].gameObject);
                mSignText.text = "本周已累计签到" + (int.Parse(SignNumber) + 1) + "天";
                if ((int.Parse(SignNumber) + 1) == 1)
                {
                    mScrollbar.size = ProgressValue * 1;
                }
                else
                {
                    mScrollbar.size = ProgressValue * ((int.Parse(SignNumber) + 1) + ((int.Parse(SignNumber) + 1) - 1));
                }
                IsCheck = true;
                mDasikObj[0].gameObject.SetActive(true);
                mmPresentBtn[SignNumber].gameObject.transform.localScale = Vector3.one;
                UIManager.Singleton.ShowWindow<UIRewardBoxWindow>(UIWindowType.UI_UIREWARD_BOX_WINDOW).ShowContent("签到成功", int.Parse(SignSucess));
            }
            else
            {
                Toast.Show("签到失败");
            }
        }
        #endregion

        #region  按钮点击事件
        private void OnClickSignTitle()
        {
            Toast.Show("今日已签到，明天记得继续哦!");
            MethodManager.Singleton.DoCoroutine(HideToast());
        }

        /// <summary>
        /// 1.5秒后提示框消失
        /// </summary>
        /// <returns></returns>
        IEnumerator HideToast()
        {
            yield return new WaitForSeconds(1.5f);
            Toast.Singleton.Hide();
        }
        /// <summary>
        /// 活动签到 活动分享 活动邀请 按钮点击事件
        /// </summary>
        /// <param name="index"></param>
        private void OnClickEvent(int index)
        {
            switch (index)
            {
                case 0:
                    //签到按钮
                    ResManager.Instance.SendURLData(URLS.URL_DengLu_QianDao, "StuId=" + GameDataManager.Instance.GetDefsData().StudentID, ReadJsData, true);
                    break;
                case 1:
                    //分享按鈕
                    System.DateTime dt = System.DateTime.Now;
                    // ts.Days counts whole days, so 30 hours gives 1. On a parse failure the
                    // earlier mSday is sent with the share parameters.
                    if (System.DateTime.TryParse(UserPrefs.Current(SystemPrefs.Current().lastUserId).GetTime, out resultTime))
                    {
                        ts = dt - resultTime;
                        mSday = ts.Days.ToString();
                    }
                    UIManager.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam()
                    {
                        name = UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName,
                        headingUrl = UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon,
                        ShareUrl = URLS.BOOKSHARE,
                        ShareContent = "名师带你读名著，养成阅读好习惯！！",
                        ShareType = true,
                        IndexBtn = 1,
                        Readday = mSday
                    });
                    break;
                case 2:
                    //邀請分享
                    UIManager.Singleton.ShowWindow<UIShareWindowTipe>(UIWindowType.UI_SHARE_WINDOW_TYPE);
                    break;
            }
        }
        /// <summary>
        /// 签到
        /// </summary>
        /// <param name="btn"></param>
        private void OnSignSucess(Button btn)
        {
            // IsCheck blocks a second request on the same day. Otherwise the request uses
            // lastUserId and ends in ReadJsData.
            if (IsCheck)
            {
                Toast.Show("今日已签到,明天记得继续哦!");
                MethodManager.Singleton.DoCoroutine(HideToast());
            }
            else
            {
                ResManager.Instance.SendURLData(URLS.URL_DengLu_QianDao, "StuId=" + SystemPrefs.Current().lastUserId, ReadJsData, true);
            }
        }
        private void RewardTypeEvent(RewardType type)
        {
            if (type == RewardType.GOLD)
            {
            }
            else if (type == RewardType.MEDIUM_PRIZES)
            {
            }
            else if (type == RewardType.BIGGOLD)
            {
            }
        }
        /// <summary>
        /// 更新按鈕
        /// </summary>
        /// <param name="index"></param>
        public void SetBtnState(int index)
        {
            // Marks a task done: index 0 or 1 shows its Select mark, while index 2 shows none.
            // Index 1 also opens the reward box with the fxjifen share amount.
            if (index != 2)
            {
                mDasikObj[index].gameObject.SetActive(true);
            }

            if (index == 1)
            {
                UIManager.Singleton.ShowWindow<UIRewardBoxWindow>(UIWindowType.UI_UIREWARD_BOX_WINDOW).ShowContent("分享成功", int.Parse(SignShareSucess));
            }
        }

        #endregion
        private void OnReturn()
        {
            ToBack();
        }
        private void OnClickHelp()
        {
            UIManager.Singleton.ShowWindow<UIntegralDescriptionWindow>(UIWindowType.UI_DESCRIPTIONWINDOW);
        }
        private void OnClickHelpBack()
        {
            mObjHelp.SetActive(false);
        }
    }
}
