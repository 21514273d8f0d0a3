/*
 * Eye-protection popup with three panels: a first-use intro, a confirmation for turning the
 * feature off, and a normal/warning panel. The normal/warning panel shows the minutes from
 * EyeshieldMgr.GetTime and an endless carousel of four tips with matching toggles. AfterShow
 * chooses the panel from the ShowParam passed to the window. OnShow starts a timer whose ticks
 * advance the carousel by one item, and OnHide stops it. Drag and snap callbacks keep the selected
 * toggle in step with the tip nearest the snap point. Buttons route back to EyeshieldMgr to close
 * the window or save the preference as off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SolreLor;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using SuperScrollView;
using LitJson;

namespace ReadBook
{
    public class EyeshieldWindow : WWindow
    {
        /// <summary>
        /// Set from mParam in AfterShow and read later by ToBack and CheckIsFirst. The window must
        /// therefore be shown with a ShowParam, or AfterShow fails on the null cast result.
        /// </summary>
        public ShowParam param;

        private GameObject mFirstNode;
        private GameObject mCloseNode;
        private GameObject mNormalNode;

        private UIButtonExtension mCloseBtn;
        private LoopListView2 mLoopListView;
        private List<Toggle> mToggles;
        private TimeLine mTimeLine;

        private UIButtonExtension mFtKnowBtn;
        private Image mNmIcon;
        private GameObject mNmTip;
        private Text mNmTime;

        private UIButtonExtension mCsConfirmBtn;
        private UIButtonExtension mCsCancelBtn;

        /// <summary>
        /// Time label colour for the normal panel; warnColor below is used on the warning panel.
        /// </summary>
        private Color norColor = new Color(156 / 255.0F, 158 / 255.0F, 184 / 255.0F);
        private Color warnColor = new Color(253 / 255.0F, 62 / 255.0F, 88 / 255.0F);
        /// <summary>
        /// Number of tip slots and toggles. InitUI expects children Toggle0 to Toggle3, and
        /// GetIndex wraps carousel indices into 0 to 3.
        /// </summary>
        private int mCountNum = 4;

        /// <summary>
        /// One text key per tip slot; it needs at least mCountNum entries. All four entries are the
        /// same key, so every slot shows the same text.
        /// </summary>
        private List<TEXT_TYPE> textTips = new List<TEXT_TYPE> { TEXT_TYPE.CANCEL, TEXT_TYPE.CANCEL, TEXT_TYPE.CANCEL, TEXT_TYPE.CANCEL};

        /// <summary>
        /// isFirst forces the intro panel. layerType is the panel shown directly or after the intro
        /// button. isWarning lets ToBack also close through EyeshieldMgr.
        /// </summary>
        public class ShowParam
        {
            public EyeLayerType layerType;
            public bool isWarning;
            public bool isFirst;
        }

        public override LAYER_TYPE WindowLayer
        {
            get
            {
                return LAYER_TYPE.TOP;
            }
        }

        protected override void InitUI()
        {
            base.InitUI();

            mClickToBack = true;

            mFirstNode = FindObject("Animation/bg/firstNode");
            mCloseNode = FindObject("Animation/bg/closeNode");
            mNormalNode = FindObject("Animation/bg/normalNode");

            mCloseBtn = GetComponent<UIButtonExtension>("Animation/bg/closeBtn");
            mLoopListView = GetComponent<LoopListView2>("Animation/bg/normalNode/rightBg/Scroll View");
            // Marks the list as not built, so the first SetNormalInit creates it.
            mLoopListView.mListViewInited = false;
            mToggles = new List<Toggle>();
            // Each toggle starts off. SetNormalInit later turns on the first one, and the carousel
            // callbacks move the selection.
            for (int i = 0; i < mCountNum; i++)
            {
                Toggle toggle = GetComponent<Toggle>("Animation/bg/normalNode/rightBg/toggleGroup/Toggle" + i.ToString());
                toggle.isOn = false;
                mToggles.Add(toggle);
            }

            mFtKnowBtn = GetComponent<UIButtonExtension>("Animation/bg/firstNode/knowBtn");

            mNmIcon = GetComponent<Image>("Animation/bg/normalNode/icon");
            mNmTip = FindObject("Animation/bg/normalNode/tip");
            mNmTime = GetComponent<Text>("Animation/bg/normalNode/time");

            mCsConfirmBtn = GetComponent<UIButtonExtension>("Animation/bg/closeNode/mConfirm");
            mCsCancelBtn = GetComponent<UIButtonExtension>("Animation/bg/closeNode/mCancel");
        }

        protected override void AddEvent()
        {
            base.AddEvent();

            UIManager.AddListenerAndVoice(mCloseBtn, ToBack, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mFtKnowBtn, CheckIsFirst, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mCsConfirmBtn, OnCsConfirmBtnClick, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mCsCancelBtn, OnCsCancelBtnClick, AUDIO_TYPE.COMMON_CLICK);
        }

        protected override void AfterShow()
        {
            base.AfterShow();

            param = mParam as ShowParam;
            // The intro panel takes precedence. The requested layerType is shown only after the
            // intro button calls CheckIsFirst.
            if (param.isFirst) 
            {
                SetLayerShow(EyeLayerType.FirshNode);
            }
            else
            {
                SetLayerShow(param.layerType);
            }
        }

        protected override void OnShow()
        {
            base.OnShow();

            // Replaces any timer left from an earlier show, so repeated shows never stack
            // callbacks.
            if (mTimeLine != null)
            {
                TimerManager.UnRegister(mTimeLine);
            }
            // Count int.MaxValue with interval 10. Update skips callbacks while Countdown is still
            // int.MaxValue.
            mTimeLine = TimerManager.Register(int.MaxValue, Update, false);
            mTimeLine.CallbackInterval = 10;
        }

        protected override void OnHide()
        {
            base.OnHide();

            if (mTimeLine != null)
            {
                TimerManager.UnRegister(mTimeLine);
                mTimeLine = null;
            }
        }

        public void SetLayerShow(EyeLayerType layerType) 
        {
            // FirshNode and CloseNode switch the panels directly. NormalNode and WarnNode both go
            // through SetNormalInit, which differs only in icon, tip and colour.
            switch (layerType)
            {
                case EyeLayerType.FirshNode:
                    mFirstNode.SetActive(true);
                    mCloseNode.SetActive(false);
                    mNormalNode.SetActive(false);
                    break;
                case EyeLayerType.CloseNode:
                    mFirstNode.SetActive(false);
                    mCloseNode.SetActive(true);
                    mNormalNode.SetActive(false);
                    break;
                case EyeLayerType.NormalNode:
                    SetNormalInit(true);
                    break;
                case EyeLayerType.WarnNode:
                    SetNormalInit(false);
                    break;
            }
        }

        public override void ToBack()
        {
            base.ToBack();

            // Only a window opened as a warning also closes through EyeshieldMgr, and only while
            // the manager reports course mode.
            if (param.isWarning && TSingleton<EyeshieldMgr>.Singleton.GetISCourse())
            {
                TSingleton<EyeshieldMgr>.Singleton.Close();
            }
        }

        private void OnCsConfirmBtnClick()
        {
            // The window is closed first. Save(false) then writes the preference and runs Stop,
            // which also hides the window, before Close is called once more.
            ToBack();

            TSingleton<EyeshieldMgr>.Singleton.Save(false);
            TSingleton<EyeshieldMgr>.Singleton.Close();
        }

        private void OnCsCancelBtnClick()
        {
            ToBack();
        }

        private void CheckIsFirst()
        {
            // The intro's button moves on to the panel requested in ShowParam.layerType.
            SetLayerShow(param.layerType);
        }

        private void SetNormalInit(bool normal)
        {
            mFirstNode.SetActive(false);
            mCloseNode.SetActive(false);
            mNormalNode.SetActive(true);

            // normal true gives sprite eye_0, a hidden tip and norColor; false gives eye_1, a
            // visible tip and warnColor.
            string path = normal ? "eye_0" : "eye_1";
            mNmIcon.sprite = TSingleton<RTexture>.Singleton.LoadSprite(path);
            mNmTip.SetActive(!normal);

            mNmTime.text = TSingleton<EyeshieldMgr>.Singleton.GetTime().ToString();
            mNmTime.color = normal ? norColor : warnColor;

            // The list is built only once per window instance; later calls only refresh the icon,
            // tip and time.
            if (!mLoopListView.mListViewInited)
            {
                mToggles[0].isOn = true;

                LoopListViewInitParam lopp = LoopListViewInitParam.CopyDefaultInitParam();
                lopp.mSnapVecThreshold = 99999;
                lopp.mSmoothDumpRate = 0.2f;
                // A count of -1 makes the SuperScrollView list unbounded, so item indices can be
                // negative and must pass through GetIndex.
                mLoopListView.InitListView(-1, OnGetItemByIndex, lopp);
                mLoopListView.mOnEndDragAction = OnEndDrag;
                mLoopListView.mOnSnapNearestChanged = SnapNearestChanged;
            }
        }

        /// <summary>
        /// Same visuals as SetNormalInit, with the flag meaning reversed (true means warning).
        /// Panels and the list are left untouched.
        /// </summary>
        public void ResetNormalNode(bool warn) 
        {
            string path = warn ? "eye_1" : "eye_0";
            mNmIcon.sprite = TSingleton<RTexture>.Singleton.LoadSprite(path);
            mNmTip.SetActive(warn);
            mNmTime.color = warn ? warnColor : norColor;

            mNmTime.text = TSingleton<EyeshieldMgr>.Singleton.GetTime().ToString();
        }

        /// <summary>
        /// C# % keeps the sign of the left operand, so negative results get mCountNum added.
        /// Examples: 6 gives 2; -1 gives -1 + 4 = 3; -4 gives 0; -5 gives 3.
        /// </summary>
        private int GetIndex(int index) 
        {
            int mIndex = 0;
            if (index >= 0)
            {
                mIndex = index % mCountNum;
            }
            else
            {
                mIndex = index % mCountNum;
                mIndex = mIndex == 0 ? mIndex : mIndex + mCountNum;
            }
            return mIndex;
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            int mIndex = GetIndex(index);

            LoopListViewItem2 item = listView.NewListViewItem("TipItem");
            // Every item reuses the TipItem prefab, and its text comes from textTips at the
            // wrapped index.
            item.GetComponentInChildren<Text>().text = TextConfig.FormatString(textTips[mIndex]);

            return item;
        }

        /// <summary>
        /// Picks the snap target after a drag. If the nearest item is not shown, snap data is
        /// cleared. Below a speed of 50 the list snaps back to the nearest item. Otherwise the
        /// item's left-top corner x in the viewport and the drag direction decide the target.
        /// </summary>
        private void OnEndDrag()
        {
            float velocityX = mLoopListView.ScrollRect.velocity.x;
            int prefabItemIndex = mLoopListView.CurSnapNearestItemIndex;
            LoopListViewItem2 itemCurSnap = mLoopListView.GetShownItemByItemIndex(prefabItemIndex);
            if (itemCurSnap == null)
            {
                mLoopListView.ClearSnapData();
                return;
            }
            if (Mathf.Abs(velocityX) < 50) 
            {
                mLoopListView.SetSnapTargetItemIndex(prefabItemIndex, -1);
                return;
            }
            Vector3 leftTop = mLoopListView.GetItemCornerPosInViewPort(itemCurSnap, ItemCornerEnum.LeftTop);
            // Corner right of 0: positive velocity goes to the previous item and negative stays.
            // Corner left of 0: positive stays and negative goes to the next item. Exactly 0:
            // positive goes to the previous item and negative to the next.
            if (leftTop.x > 0.0F)
            {

                if (velocityX > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(prefabItemIndex - 1, -1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(prefabItemIndex, -1);
                }
            }
            else if (leftTop.x < 0.0F)
            {
                if (velocityX > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(prefabItemIndex, -1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(prefabItemIndex + 1, -1);
                }
            }
            else 
            {
                if (velocityX > 0)
                {
                    mLoopListView.SetSnapTargetItemIndex(prefabItemIndex - 1, -1);
                }
                else
                {
                    mLoopListView.SetSnapTargetItemIndex(prefabItemIndex + 1, -1);
                }
            }
        }

        /// <summary>
        /// Timer tick. It refreshes the minutes, then advances the carousel one item and syncs the
        /// toggle. Example: nearest index 7 gives target 8, and GetIndex(8) = 0 turns on Toggle0.
        /// </summary>
        public void Update(TimeLine mTimeLine)
        {
            if (mTimeLine.Countdown >= int.MaxValue) 
            {
                return;
            }
            mNmTime.text = TSingleton<EyeshieldMgr>.Singleton.GetTime().ToString();
            int index = mLoopListView.CurSnapNearestItemIndex + 1;
            int mIndex = GetIndex(index);

            mLoopListView.SetSnapTargetItemIndex(index, -1);
            mToggles[mIndex].isOn = true;
        }

        private void SnapNearestChanged(LoopListView2 list, LoopListViewItem2 item)
        {
            // Locks the snap target to the new nearest item so the list settles there, and turns
            // on that item's toggle.
            int index = mLoopListView.CurSnapNearestItemIndex;
            mLoopListView.SetSnapTargetItemIndex(index, -1);
            int mIndex = GetIndex(index);
            mToggles[mIndex].isOn = true;
        }
    }
}
