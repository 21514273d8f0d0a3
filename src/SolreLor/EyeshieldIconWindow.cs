/*
 * Drives the small floating eye-care icon and opens layers of the larger EyeshieldWindow. The
 * lazily created singleton sits on the top UI layer and is shown or hidden through static helpers.
 * Updata and WarnStatus record isWarn and switch the icon sprite between the normal and warning
 * images. Clicks go through ShowEyeshiled, which updates an already visible EyeshieldWindow in
 * place or asks UIManager to open it with a ShowParam. mEyeLayerType remembers the last requested
 * layer, so Updata refreshes the big window's switch only while a normal or warning layer is
 * showing.
 */
using SolreLor;
using ReadBook;
using UnityEngine;
using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// 护眼模式界面
    /// </summary>
    public class EyeshieldIconWindow : WWindow
    {
        #region Data

        private UIButtonExtension mCloseBtn;
        private Image mIconImg;
        private UIButtonExtension mIconBtn;
        private ReadBook.EyeLayerType mEyeLayerType;
        /// <summary>
        /// Passed as the first flag only on the first icon click and then cleared, so the
        /// first-time animation is requested once per instance.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// Set by Updata and WarnStatus. It decides which layer the icon opens and travels in every
        /// ShowParam.
        /// </summary>
        private bool isWarn = false;      //是否是警示状态

        #endregion

        #region Window

        /// <summary>
        /// Cleared in OnDestroy, so the Singleton getter builds a fresh window after destruction.
        /// </summary>
        public static EyeshieldIconWindow mInstance;

        /// <summary>
        /// 初始化UI组件
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mCloseBtn = GetComponent<UIButtonExtension>("close");
            mIconBtn = GetComponent<UIButtonExtension>("icon");
            mIconImg = GetComponent<Image>("icon");
        }


        /// <summary>
        /// 界面展示后的回调方法
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            // Every show resets the icon to the normal image without consulting isWarn. The
            // warning image returns only through Updata or WarnStatus.
            mIconImg.sprite = RTexture.Singleton.LoadSprite("eyeIcon_0");
        }


        /// <summary>
        /// 单例对象
        /// </summary>
        public static EyeshieldIconWindow Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    // Created hidden. It becomes visible only through OpenWindow or
                    // ShowWarnStatus.
                    mInstance = Create<EyeshieldIconWindow>(UIWindowType.UI_EYESHIELD_ICON_WINDOW, UIManager.Singleton.mWindowTop);
                    mInstance.SetActive(false);
                }

                return mInstance;
            }
        }


        /// <summary>
        /// 出书架调用，显示icon
        /// </summary>
        public static void OpenWindow()
        {
            Singleton.SetActive(true);
        }


        /// <summary>
        /// 离开书架调用，隐藏icon
        /// </summary>
        public static void HideWindow()
        {
            Singleton.SetActive(false);
        }


        /// <summary>
        /// 课程中进行弹出警示icon 显示警示icon
        /// </summary>
        public static void ShowWarnStatus(bool isCourse)
        {
            Singleton.SetActive(true);
            Singleton.WarnStatus(isCourse);
        }


        /// <summary>
        /// 无论是否在课程中修改状态
        /// </summary>
        public static void UpdataStatus(bool isCourse, bool isWarn)
        {
            // Unlike ShowWarnStatus, this leaves the icon's visibility unchanged.
            Singleton.Updata(isCourse, isWarn);
        }

        #endregion

        #region Event

        /// <summary>
        /// 加载事件
        /// </summary>
        protected override void AddEvent()
        {
            base.AddEvent();

            UIManager.AddListenerAndVoice(mCloseBtn, OnCloseBtnClick, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mIconBtn, OnIconBtnClick, AUDIO_TYPE.COMMON_CLICK);

        }


        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void OnCloseBtnClick()
        {
            // The close button opens the CloseNode layer of the big window rather than hiding this
            // icon.
            ShowEyeshiled(EyeLayerType.CloseNode);
        }


        /// <summary>
        /// icon按钮 (弹出除开关外的其他opr界面)
        /// </summary>
        private void OnIconBtnClick()
        {
            EyeLayerType type = EyeLayerType.FirshNode;
            if (isWarn)
            {
                type = EyeLayerType.WarnNode;
            }
            else
            {
                type = EyeLayerType.NormalNode;
            }

            // isFirst is read before it is cleared, so only the first click passes true.
            ShowEyeshiled(type, isFirst);
            if (isFirst)
            {
                isFirst = false;
            }
        }

        /// <summary>
        /// 刷新状态
        /// </summary>
        public void Updata(bool course, bool warn)
        {
            isWarn = warn;

            //1.icon更新
            if (warn)
            {
                mIconImg.sprite = RTexture.Singleton.LoadSprite("eyeIcon_1");
            }
            else
            {
                mIconImg.sprite = RTexture.Singleton.LoadSprite("eyeIcon_0");
            }

            //2.各个层级的UI更新,只有在第一次不是开着的(保证玩完了第一次的动画再进行刷新状态)
            EyeshieldWindow window = UIManager.Singleton.GetWindow<EyeshieldWindow>(UIWindowType.UI_EYESHIELD_WINDOW);
            // Only an active window is refreshed. When the window is closed, the new state is
            // carried by isWarn into the next ShowEyeshiled.
            if (window != null && window.activeInHierarchy == true)
            {
                //1.第一次print的UI要一直做动画，才开开关才刷新，其他UI界面要刷新开关
                if (mEyeLayerType == EyeLayerType.NormalNode || mEyeLayerType == EyeLayerType.WarnNode)
                {
                    window.ResetNormalNode(warn);
                }

            }
        }


        /// <summary>
        /// 课程中警示(弹出除开关外的其他opr界面)
        /// </summary>
        public void WarnStatus(bool isCourse)
        {
            isWarn = true;
            mIconImg.sprite = RTexture.Singleton.LoadSprite("eyeIcon_1");

            // During a course only the icon changes and the warning layer is not opened.
            if (isCourse)
            {
                return;
            }
            ShowEyeshiled(EyeLayerType.WarnNode);
        }


        /// <summary>
        /// 展示护眼模式界面
        /// </summary>
        /// <param name="layerType">需要展示的界面层级</param>
        /// <param name="first">首次展示护眼模式图层</param>
        private void ShowEyeshiled(ReadBook.EyeLayerType layerType, bool first = false)
        {
            // Recorded before the window call, so later Updata calls know which layer is up.
            mEyeLayerType = layerType;
            var param = new ReadBook.EyeshieldWindow.ShowParam
            { layerType = layerType, isWarning = isWarn, isFirst = first };

            ReadBook.EyeshieldWindow window = UIManager.Singleton.GetWindow<ReadBook.EyeshieldWindow>(UIWindowType.UI_EYESHIELD_WINDOW);

            //已经打开了，只会刷新开关和当前层的动画
            if (window != null && window.activeInHierarchy == true)
            {
                // The param is replaced before SetLayerShow, so the visible window sees the new
                // warning and first flags.
                window.param = param;
                window.SetLayerShow(layerType);
            }
            else //第一次打开，只会触发第一次的动画
            {
                UIManager.Singleton.ShowWindow<ReadBook.EyeshieldWindow>(UIWindowType.UI_EYESHIELD_WINDOW, param);    //查寻第一个预制体，创建
            }

        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Lets the Singleton getter rebuild the window instead of returning a destroyed
            // object.
            mInstance = null;
        }
        #endregion
    }
}
