/*
 * Owns one cached scene object per SceneType and switches between them through EnterScene, which
 * clears pending ignore actions and UI sequences, leaves and enters scenes only on a type change,
 * always runs Work, stops non-mute audio and notifies the eyeshield manager. BackToLogin tears
 * down data, network, UI, object pools, timers, tweens, downloads and video before entering Login,
 * or Prepare on native builds, and is also wired to the socket's exit event. EnsureActiveWindow is
 * a watchdog meant to be polled repeatedly.
 */
using System;
using UnityEngine;
using SolreLor;
using System.Collections.Generic;


namespace ReadBook
{
    public class SwitchSceneManager:TSingleton<SwitchSceneManager>
    {
        private Dictionary<SceneType, SceneBase> mScenePool;
        public UISequeue liveFinalSequeue;

        /// <summary>
        /// Holds at most one action per id; the first added action is kept, null is allowed, and
        /// each EnterScene empties the table.
        /// </summary>
        private Dictionary<int, Action> mIgnoreSwitchAction;

        public SceneBase curScene { get; private set; }
        public SceneType lastSceneType { get; private set; }

        public SwitchSceneManager()
        {
            mScenePool = new Dictionary<SceneType, SceneBase>();

            mIgnoreSwitchAction = new Dictionary<int, Action>();
        }

        void AddCallback<T>(int actionId, Action<WSReceiver> action)
        {
            WebSocketManager.Singleton.AddCallback<T>(actionId, action);
        }

        public void AddSwitchScene<T>(int actionId)
        {
            WebSocketManager.Singleton.AddCallback<T>(actionId, OnSwitchScene);
        }
        public void AddIgnoreSwitchAction(int actionId, Action action = null)
        {
            if (!mIgnoreSwitchAction.ContainsKey(actionId))
            {
                mIgnoreSwitchAction.Add(actionId, action);
            }
        }

        protected override void InitSingleton()
        {
            base.InitSingleton();
            // When the socket reports an exit, return to login and show the toast unless its type
            // is NONE.
            WebSocketManager.Singleton.onExit = new Action<string, TEXT_TYPE>((reason, toast) =>
            {
                BackToLogin();
                if (toast != TEXT_TYPE.NONE)
                    Toast.ShowWith(toast);
            });
        }
        public void Init()
        {
        }
        public void BackToLogin()
        {
            // curScene must already be set, since it is read before any other step.
            if (curScene.sceneType == SceneType.Prepare)
                return;

            NetLoader.HideNow();
            BaseData.ClearAll();
            BaseData.DestoryAll();
            GameData.Singleton.Clear();
            UISequeue.ClearAll();
            mIgnoreSwitchAction.Clear();
            WebSocketManager.Singleton.Close();
            UIManager.Singleton.DestoryWindows();
            ObjectManager.Singleton.DestoryAll();
            PathologicalGames.PoolManager.Pools.DestroyAll();
            TimerManager.Clear();
            LeanTween.cancelAll();
            DownLoaderTools.AbortAll();
            VideoPlayerManager.Singleton.Clear();

            if (Utils.IsNative())
            {
                EnterScene(SceneType.Prepare);
                Client.NativePlugins.device.QuitApp();
            }
            else
            {
                EnterScene(SceneType.Login);
            }
        }
        public void BackToMain()
        {
            mIgnoreSwitchAction.Clear();
            WebSocketManager.Singleton.Close();
            EnterScene(SceneType.Main);
        }
        /// <summary>
        /// Each call with no active window advances a timer: the first starts it, after 5 s a
        /// non-native build shows one toast, after 10 s the timer restarts and BackToLogin runs;
        /// any call with an active window disarms it. Polled every frame, a stall from t=0 toasts
        /// at about t=5 and returns at about t=10.
        /// </summary>
        public void EnsureActiveWindow()
        {
            if (UIManager.Singleton.HasWindowActive())
            {
                mTimeEnsureActive = false;
                return;
            }

            if (mTimeEnsureActive)
            {
                if (!Utils.IsNative() && !mEnsureShowToastFlag && Time.time - mTimeEnsureStart > 5f)
                {
                    Toast.Show("好像卡住了，即将返回");
                    mEnsureShowToastFlag = true;
                }
                if (Time.time - mTimeEnsureStart > 10f)
                {
                    mTimeEnsureStart = Time.time;
                    BackToLogin();
                }
            }
            else
            {
                mEnsureShowToastFlag = false;
                mTimeEnsureActive = true;
                mTimeEnsureStart = Time.time;
            }
        }

        #region 响应服务器

        public void OnSwitchScene(WSReceiver recv)
        {

        }

        #endregion

        bool mTimeEnsureActive = false;
        bool mEnsureShowToastFlag = false;
        float mTimeEnsureStart = 0;
        public void EnterScene(SceneType sceneType, WSSwitchSceneRecv recv = null)
        {
            if (mIgnoreSwitchAction.Count != 0)
            {
                mIgnoreSwitchAction.Clear();
            }
            liveFinalSequeue = null;
            UISequeue.ClearAll();
            // Leave and Enter run only when the type changes; entering the current type again just
            // reruns Work.
            if (curScene == null || !curScene.IsEqual(sceneType))
            {                
                curScene?.Leave();
                curScene = GetScene(sceneType);
                curScene.Enter();
            }
            // Exceptions from Work are logged so music, lastSceneType and the eyeshield notice
            // still update.
            try
            {
                curScene.Work(recv);
            }
            catch (Exception e)
            {
                LogUtils.LogException(e);
            }
            MusicControl();
            lastSceneType = curScene.sceneType;            
            EyeshieldMgr.Singleton.OnSceneChange(sceneType);
        }
        void MusicControl()
        {
            AudioManager.Singleton.StopByType(AudioManager.AudioType.NotMute);
        }

        /// <summary>
        /// Creates a scene on first request and reuses it afterwards, so scene objects keep their
        /// fields between visits.
        /// </summary>
        SceneBase GetScene(SceneType sceneType)
        {
            SceneBase sceneBase;
            if (mScenePool.TryGetValue(sceneType, out sceneBase))
            {
                return sceneBase;
            }

            var newScene = CreateScene(sceneType);
            mScenePool.Add(sceneType, newScene);
            return newScene;
        }

        /// <summary>
        /// Only Login gets a SceneLogin; every other type, Prepare and None included, gets a
        /// SceneMain whose sceneType is Main.
        /// </summary>
        SceneBase CreateScene(SceneType sceneType)
        {
            if (sceneType == SceneType.Login)
                return new SceneLogin();

            return new SceneMain();
        }
    }
}
