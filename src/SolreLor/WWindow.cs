using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolreLor
{
    /// <summary>
    /// A window: InitUI, InitValue and AddEvent run once when it is made, then each show runs
    /// OnShow, activates it and runs AfterShow; each hide deactivates it, runs OnHide and raises
    /// onHideAction with its prefab path. Windows opened through UIManager.ShowWindow are kept by
    /// path; a hidden one is kept for the next show unless mDestroyCondition is Immediate.
    /// </summary>
    public class WWindow : WObject
    {
        public enum LAYER_TYPE
        {
            NORMAL = 0,
            TOP = 1,
            TOPEST = 2,
        }

        protected object mParam;
        protected DestroyCondition mDestroyCondition = DestroyCondition.Dont;
        private bool mClickToBackFlag;
        private UnityEventListener mClickListener;

        /// <summary>
        /// Set true, a click on the window itself (not on one of its controls) runs ToBack; the
        /// window listens for clicks from then on.
        /// </summary>
        protected bool mClickToBack
        {
            get { return mClickToBackFlag; }
            set
            {
                mClickToBackFlag = value;
                if (value && mClickListener == null && gameObject != null)
                {
                    mClickListener = gameObject.AddComponent<UnityEventListener>();
                    mClickListener.onClick = OnPointerClick;
                }
            }
        }

        /// <summary>
        /// NeedBackRoot: the back key never closes this window (UIManager.OnEscPress).
        /// </summary>
        protected internal UIManager.BackOption mBackOption;

        /// <summary>
        /// Raised with the prefab path each time the window hides.
        /// </summary>
        public Action<string> onHideAction;

        /// <summary>
        /// The layer the window opens in: NORMAL under UIManager.mWindowRoot, TOP under
        /// mWindowTop, TOPEST under the window root adapter's topmost layer.
        /// </summary>
        public virtual LAYER_TYPE WindowLayer
        {
            get { return LAYER_TYPE.NORMAL; }
        }

        internal DestroyCondition WindowDestroyCondition
        {
            get { return mDestroyCondition; }
        }

        internal override void OnGameObjectDestroyed()
        {
            TSingleton<UIManager>.Singleton.RemoveWindow(this);
            base.OnGameObjectDestroyed();
        }

        public void Show(object param)
        {
            mParam = param;
            Show();
        }

        /// <summary>
        /// Shows with the current mParam.
        /// </summary>
        public override void Show()
        {
            OnShow();
            base.Show();
            AfterShow();
        }

        /// <summary>
        /// Does nothing for a window that is not shown.
        /// </summary>
        public override void Hide()
        {
            if (gameObject == null || !gameObject.activeSelf)
            {
                return;
            }
            base.Hide();
            OnHide();
            TSingleton<UIManager>.Singleton.OnWindowHidden(this);
        }

        /// <summary>
        /// The default back: the window hides.
        /// </summary>
        public virtual void ToBack()
        {
            Hide();
        }

        /// <summary>
        /// The back key reached this window. True lets UIManager go back (ToBack) if the window
        /// is still shown; false means the window dealt with it.
        /// </summary>
        public virtual bool OnEscPress()
        {
            return true;
        }

        /// <summary>
        /// Receives UIManager.SendMsg.
        /// </summary>
        public virtual void OnRevMsg(string key, object msg)
        {
        }

        public virtual void OnPointerClick(BaseEventData eventData)
        {
            if (mClickToBack)
            {
                ToBack();
            }
        }

        protected GameObject FindObject(string path)
        {
            Transform child = transform.Find(path);
            return child != null ? child.gameObject : null;
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void AfterShow()
        {
        }

        protected virtual void OnHide()
        {
            if (onHideAction != null)
            {
                onHideAction(PrefabPath);
            }
        }
    }
}
