/*
 * Shows modal dialogs one at a time from a shared instance. The static Show and ShowWith overloads
 * build a DialogBoxData and pass it to the instance Show. That method drops the dialog if a filter
 * suppresses its id, queues it if another dialog is open, or opens it at once. The button handlers
 * record the pressed button and hide the window; OnHide then reports that button to the closing
 * dialog's callback and opens the next queued dialog, or clears the current one when none is
 * waiting. Layout and button wiring are delegated to an IDialogBoxAdapter.
 */
using SolreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SolreLor
{
    public class DialogBox : WWindow
    {
        /// <summary>
        /// Dialogs waiting for the one on screen to close, in arrival order.
        /// </summary>
        Queue<DialogBoxData> dialogDatas = new Queue<DialogBoxData>();
        /// <summary>
        /// The dialog on screen; null means none is open, which is how Show decides between opening
        /// and queueing.
        /// </summary>
        DialogBoxData dialogData;
        DIALOG_BOTTON_TYPE mCurrentButtonType;
        /// <summary>
        /// Per-type suppressors checked by Show; AppendFilter keeps at most one per DIALOG_TYPE.
        /// </summary>
        List<DialogBoxFilter> mFilters = new List<DialogBoxFilter>();

        IDialogBoxAdapter mAdapter;
        /// <summary>
        /// Created lazily, so a dialog shown before SetAdapter uses DefaultDialogboxAdapter. InitUI
        /// and AddEvent use whichever adapter is current when they run, so set a custom one before
        /// the window is built.
        /// </summary>
        protected IDialogBoxAdapter Adapter
        {
            get
            {
                if (mAdapter == null)
                {
                    mAdapter = new DefaultDialogboxAdapter();
                }
                return mAdapter;
            }
        }

        #region Select

        private static DialogBox mInstance;
        public static DialogBox Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new DialogBox();
                }
                return mInstance;
            }
        }

        public override bool DontDestory
        {
            get { return true; }
        }

        public override LAYER_TYPE WindowLayer
        {
            get { return LAYER_TYPE.TOP; }
        }

        public void SetAdapter(IDialogBoxAdapter adapter)
        {
            mAdapter = adapter;
        }

        /// <summary>
        /// Builds the shared instance from the adapter's path under UIManager's top window root,
        /// then hides it until the first dialog opens.
        /// </summary>
        public void Create()
        {
            Create(mInstance, Adapter.GetPath(), UIManager.Singleton.mWindowTop);
            mInstance.SetActive(false);
        }

        protected override void InitUI()
        {
            base.InitUI();
            Adapter.OnInitUI(this.transform);
        }


        protected override void AddEvent()
        {
            base.AddEvent();
            Adapter.OnAddEvent(OnConfirm, OnCancel, OnClose);
        }

        public static void Show(DIALOG_BOTTON_TYPE type, params string[] text)
        {
            Show((int)type, text);
        }

        public static void Show(DIALOG_BOTTON_TYPE type, DialogBoxCallback callback, params string[] text)
        {
            Show((int)type, callback, text);
        }

        public static void Show(int type, params string[] text)
        {
            Show(type, null, text);
        }

        /// <summary>
        /// The button type is also the bit mask read by IsShowButton; every Show and ShowWith
        /// overload ends on the shared instance.
        /// </summary>
        public static void Show(int type, DialogBoxCallback callback, params string[] text)
        {
            DialogBoxData data = new DialogBoxData(type, text);
            data.Callback = callback;
            Singleton.Show(data);
        }

        public static void ShowWith(DIALOG_TYPE dialogType, params object[] values)
        {
            ShowWith(dialogType, null, values);
        }

        public static void ShowWith(DIALOG_TYPE dialogType, DialogBoxCallback callback, params object[] values)
        {
            DialogBoxData data = new DialogBoxData();
            data.InitWith((int)dialogType, values);
            data.Callback = callback;
            Singleton.Show(data);
        }

        public static void ShowWith(int id, params object[] values)
        {
            ShowWith(id, null, values);
        }

        public static void ShowWith(int id, DialogBoxCallback callback, params object[] values)
        {
            DialogBoxData data = new DialogBoxData();
            data.InitWith(id, values);
            data.Callback = callback;
            Singleton.Show(data);
        }

        /// <summary>
        /// A filtered id gets through once. The first match clears filter.first, and later dialogs
        /// with that id are dropped with no callback until ResetFilter sets it again.
        /// </summary>
        public void Show(DialogBoxData messageBox)
        {
            DialogBoxFilter filter = mFilters.Find(_filter => { return _filter.id == messageBox.m_iId; });
            if (filter != null)
            {
                if (filter.first)
                {
                    filter.first = false;
                }
                else
                {
                    return;
                }
            }

            if (dialogData != null)
            {
                dialogDatas.Enqueue(messageBox);
            }
            else
            {
                Opend(messageBox);
            }
        }

        /// <summary>
        /// The callback runs before the next dialog opens, because Opend replaces dialogData and
        /// resets the button type. base.OnHide is reached only when the queue is empty, so queued
        /// dialogs reuse the open window.
        /// </summary>
        protected override void OnHide()
        {
            Close(mCurrentButtonType);

            if (dialogDatas.Count > 0)
            {
                DialogBoxData data = dialogDatas.Dequeue();
                Opend(data);
            }
            else
            {
                dialogData = null;
                base.OnHide();
            }
        }

        void Opend(DialogBoxData _message)
        {
            this.Show();
            // Each dialog sets its own click-outside behaviour; only m_ClickToBack of 1 enables
            // it.
            this.mClickToBack = _message.m_ClickToBack == 1;
            dialogData = _message;
            // Defaults to CLOSE, so a hide that came from no button still reports CLOSE.
            mCurrentButtonType = DIALOG_BOTTON_TYPE.CLOSE;
            Adapter.OnOpen(_message);
        }

        //是否显示按钮
        public static bool IsShowButton(int dialogType, DIALOG_BOTTON_TYPE eButtonType)
        {
            return IsShowButton(dialogType, (int)eButtonType);
        }

        /// <summary>
        /// Bit test that is true only when every bit of buttonType is set in dialogType. For
        /// example, dialogType 3 with buttonType 2 gives 2 == 2, true; with buttonType 4 it gives
        /// 0, false. A buttonType of 0 is always true.
        /// </summary>
        public static bool IsShowButton(int dialogType, int buttonType)
        {
            return (dialogType & buttonType) == buttonType;
        }

        /// <summary>
        /// Callback exceptions are logged, not thrown, so OnHide still goes on to the queued
        /// dialogs. The callback receives the dialog's m_Values with the button.
        /// </summary>
        void Close(DIALOG_BOTTON_TYPE buttonType)
        {
            try
            {
                if (dialogData == null)
                {
                    return;
                }
                if (dialogData.Callback != null)
                {
                    object[] objs = dialogData.m_Values;
                    dialogData.Callback(buttonType, objs);
                }
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            UIManager.Singleton.FadeOutTopWindow(this);
        }

        public override void Hide()
        {
            base.Hide();
            UIManager.Singleton.FadeInTopWindow(this,true);
        }

        public void OnConfirm()
        {
            mCurrentButtonType = DIALOG_BOTTON_TYPE.CONFIRM;
            this.Hide();
        }

        public void OnCancel()
        {
            mCurrentButtonType = DIALOG_BOTTON_TYPE.CANCEL;    
            this.Hide();
        }

        public void OnClose()
        {
            mCurrentButtonType = DIALOG_BOTTON_TYPE.CLOSE;    
            this.Hide();
        }

        /// <summary>
        /// Returns true only when a filter was added; an existing filter keeps its first flag.
        /// </summary>
        public bool AppendFilter(DIALOG_TYPE dialogType)
        {
            DialogBoxFilter filter = this.mFilters.Find(_filter => { return _filter.dialogType == dialogType; });
            if (filter == null)
            {
                this.mFilters.Add(new DialogBoxFilter(dialogType));
            }
            return filter == null;
        }

        public bool RemoveFilter(DIALOG_TYPE dialogType)
        {
            DialogBoxFilter filter = this.mFilters.Find(_filter => { return _filter.dialogType == dialogType; });
            if (filter != null)
            {
                this.mFilters.Remove(filter);
            }
            return filter != null;
        }

        public void RemoveFilters()
        {
            this.mFilters.Clear();
        }

        /// <summary>
        /// Lets the next dialog of this type through once more; returns false when the type has no
        /// filter.
        /// </summary>
        public bool ResetFilter(DIALOG_TYPE dialogType)
        {
            DialogBoxFilter filter = this.mFilters.Find(_filter => { return _filter.dialogType == dialogType; });
            if (filter != null)
            {
                filter.first = true;
            }
            return filter != null;
        }

        #endregion
    }
}
