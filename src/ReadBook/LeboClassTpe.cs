/*
 * LeboClassTpe carries a stream URL and start time into UIReplaceDeviceWindowTipe, which searches
 * for cast devices and lists them. InitUI starts a loading spinner that runs endlessly because two
 * rotateZ tweens start each other on completion. LeboFindObj checks reachability: no network or
 * mobile data shows a message and a retry button, while a local network initializes the
 * LeBoManeger SDK and, when that reports "0", starts a search whose JSON result fills the list.
 * Each list row is an ItemLeboo given the URL and start time. Leaving restores landscape-left
 * orientation, unbinds the manager and sets the entrance flag.
 */
using SolreLor;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

namespace ReadBook
{
    public class LeboClassTpe
    {
        public string url;
        public float TimeStart;
    }
    public class UIReplaceDeviceWindowTipe:SolreLor.WWindow
    {

        /// <summary>
        /// Devices parsed from the last search; the list's item callback reads it by index.
        /// </summary>
        private List<CircumscribedData> clasdatas;
        private LoopListView2 mMyLoopList;

        private string mVideoURL;
        private Transform mLeboBG;
        private Button mReset;
        private Transform mLoading;

        private Button mBtn_back;
        private Button mQRCode;
        private Transform mLine;
        private Text mLeboBGText;
        
        private float mStartTime;
        protected override void InitUI()
        {
            base.InitUI();
           mMyLoopList= transform.Find("Image/Scroll View").GetComponent<LoopListView2>();
            mLeboBG = transform.Find("ui_Center/LeboBG");
            mReset = mLeboBG.Find("Reset").GetComponent<Button>();
            mLoading = mLeboBG.Find("Image");
            mLeboBGText = mLeboBG.Find("Text").GetComponent<Text>();
            mBtn_back = transform.Find("ui_Center/top/btn_back").GetComponent<Button>();
            mQRCode = transform.Find("ui_Center/top/qr").GetComponent<Button>();
            mLine = transform.Find("Image/Line");
            mQRCode.gameObject.SetActive(false);
            // Turns to 180 and then to 360 through the two callbacks below, which keeps the
            // spinner turning for as long as the window exists.
            LeanTween.rotateZ(mLoading.gameObject, 180, 2f).setOnComplete(FinishCallback);
        }
        private void FinishCallback()
        {
            LeanTween.rotateZ(mLoading.gameObject, 360, 2f).setOnComplete(FinishCallbacks);
        }
        private void FinishCallbacks()
        {
            LeanTween.rotateZ(mLoading.gameObject, 180, 2f).setOnComplete(FinishCallback);
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            LeboClassTpe param = this.mParam as LeboClassTpe;
            if (param == null)
            {
                LogUtils.LogError("LessonVideoParam is null ");
                return;
            }
            mVideoURL = param.url;
            mStartTime = param.TimeStart;
            // The search runs on every show, so devices are searched again each time this window
            // opens.
            LeboFindObj();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mReset.onClick.AddListener(OnClickReset);
            mBtn_back.onClick.AddListener(OnBack);
        }
        private void OnClickReset()
        {
            LeboFindObj();
        }

        /// <summary>
        /// 获取所有连接音视频的对象
        /// </summary>
        private void LeboFindObj()
        {
            // Only ReachableViaLocalAreaNetwork goes on to a search; the other two states show a
            // message with the retry button.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                mLeboBGText.text = "当前没有网络！";
                mLoading.gameObject.SetActive(false);
                mLeboBGText.gameObject.SetActive(true);
                mReset.gameObject.SetActive(true);
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                mLeboBGText.text = "当前不是WIFI！";
                mLoading.gameObject.SetActive(false);
                mLeboBGText.gameObject.SetActive(true);
                mReset.gameObject.SetActive(true);
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {

                TSingleton<LeBoManeger>.Singleton.OpenLeBoInitSDK((string strInit) =>
                {
                    // The SDK reports "0" on success; any other string shows the failure text, the
                    // retry button and a toast.
                    if (strInit == "0")
                    {
                        mLeboBGText.gameObject.SetActive(true);
                        mReset.gameObject.SetActive(false);
                        mLoading.gameObject.SetActive(true);
                        TSingleton<LeBoManeger>.Singleton.StartInstance((string str) =>
                       {
                           // The search result is a JSON array of device records; an empty or null
                           // result shows the no-device text with retry.
                           clasdatas = JsonMapper.ToObject<List<CircumscribedData>>(str);
                           if (clasdatas == null || clasdatas.Count == 0)
                           {
                               mLeboBGText.text = "没有设备！";
                               mLeboBGText.gameObject.SetActive(true);
                               mReset.gameObject.SetActive(true);
                               mLoading.gameObject.SetActive(false);
                           }
                           else
                           {
                               mLeboBGText.gameObject.SetActive(false);
                               // When devices are found, the text, divider, spinner and retry
                               // button are all hidden before the list is filled.
                               mLine.gameObject.SetActive(false);
                               mLoading.gameObject.SetActive(false);
                               mReset.gameObject.SetActive(false);

                               UpadteTv();
                           }
                       });
                    }
                    else
                    {
                        mLeboBGText.text = "搜索失败";
                        mLeboBGText.gameObject.SetActive(true);
                        mReset.gameObject.SetActive(true);
                        mLoading.gameObject.SetActive(false);
                        Toast.Show("投屏初始化失败！");
                    }
                });

            }
        }
        private void OnBack()
        {
            HotFixGlobal.LeboEntrance = true;
            Utils.SwitchOrientation(ScreenOrientation.LandscapeLeft);
            TSingleton<LeBoManeger>.Singleton.UnbindDestory();
            ToBack();
        }
        public override bool OnEscPress()
        {
            OnBack();
            // OnBack runs first, and the base result is returned afterwards.
            return base.OnEscPress();
        }
        private void UpadteTv()
        {
            // The first fill builds the list; later searches refresh the rows when the count
            // matches or set a new count otherwise.
            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(clasdatas.Count, OnGetItemByIndex);
            }
            else
            {
                if (mMyLoopList.ItemTotalCount == clasdatas.Count)
                {
                    mMyLoopList.RefreshAllShownItem();
                }
                else
                {
                    //setting resetPos to true will make the list scroll to top
                    mMyLoopList.SetListItemCount(clasdatas.Count, true);
                }
            }
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {

            // An index outside the data, or a null entry, produces no row.
            if (index < 0 || index >= clasdatas.Count)
            {
                return null;
            }
            if (clasdatas[index] == null)
            {
                return null;
            }
            LoopListViewItem2 itemObj = loopList.NewListViewItem("item_template");
            ItemLeboo itemScript = WObject.Create<ItemLeboo>(itemObj.gameObject);
            // Each row gets the stream URL and start time that came in through LeboClassTpe.
            itemScript.InitItem(loopList, index, clasdatas[index], mVideoURL,mStartTime, null);
            return itemObj;
        }
    }
}
