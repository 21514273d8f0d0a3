/*
 * Boots the ReadBook client. It hands the framework its platform adapters, and once the game
 * object is ready it restores saved preferences, sets up managers, network proxy and payment, and
 * opens the login scene. Native lifecycle events arrive later through ClientCallBack, where only a
 * pause is passed on to other managers. On destroy it clears ServerLog.
 */
using cn.sharesdk.unity3d;
using SolreLor;
using LitJson;
using System;
using System.Security;
using UnityEngine;

namespace ReadBook
{
    public class ReadBookEntry : AbsClientEntry
    {
        /// <summary>
        /// Each getter builds a new adapter instance on every read, so state held by an adapter,
        /// such as the native adapter's token, is not shared between two reads of the same
        /// property.
        /// </summary>
        public override INativeAdapter NativeAdapter { get { return new ReadBookNativeAdapter(); } }
        public override INetWorkAdapter NetWorkAdapter { get { return new ReadBookNetWorkApapter(); } }
        public override IResourceAdapter ResourceAdapter { get { return new ReadBookResourceAdapter(); } }
        public override IToastAdapter ToastAdapter { get { return new ReadBookToastAdapter(); } }
        public override INetLoaderAdapter NetLoaderAdapter { get { return new ReadBookNetLoaderAdapter(); } }
        public override IDialogBoxAdapter DialogAdapter { get { return new ReadBookDialogboxAdapter(); } }
        public override IWindowRootAdapter WindowRootAdapter { get { return new ReadBookWindowRootAdapter(); } }
        public override void OnInitGameComplete(GameObject clientApp)
        {


            Application.runInBackground = true;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;


            // System prefs must load first because they supply lastUserId. That id chooses which
            // user prefs to load next and seeds StudentID below. With no last user, no user prefs
            // are loaded and StudentID is set to empty.
            TSingleton<PrefsManager>.Singleton.LoadObject<SystemPrefs>("");
            if (!string.IsNullOrEmpty(SystemPrefs.Current().lastUserId))
            {
                TSingleton<PrefsManager>.Singleton.LoadObject<UserPrefs>(SystemPrefs.Current().lastUserId);
            }

            Application.targetFrameRate = 30;
            BaseMsgPak.Init(null, Toast.Show);

            TSingleton<SwitchSceneManager>.Singleton.Init();
            GameDataManager.Instance.Init();
            if (string.IsNullOrEmpty(SystemPrefs.Current().lastUserId))
            {
                GameDataManager.Instance.GetDefsData().StudentID = "";
            }
            else
            {
                GameDataManager.Instance.GetDefsData().StudentID = SystemPrefs.Current().lastUserId;
            }
            MethodManager.Singleton.GetNetWrokManager().SetSystemProxy();
            TSingleton<PayIntegration>.Singleton.Init();
            TSingleton<WeXinPay>.Singleton.Init();
            // The login scene is entered only after the data, proxy and payment setup above has
            // run.
            TSingleton<SwitchSceneManager>.Singleton.EnterScene(SceneType.Login, null);

            ShareSDKRestoreScene.setRestoreSceneListener(OnRestoreScene);

        }
        /// <summary>
        /// Only logs the restored path and the custom params (serialized with toJson when present).
        /// No scene is changed here.
        /// </summary>
        public static void OnRestoreScene(RestoreSceneInfo scene)
        {
            if (scene.customParams != null)
            {
                LogUtils.Log("[sharesdk-unity-Demo]OnRestoreScen(). path:" + scene.path.ToString() + ", params:" + scene.customParams.toJson());
            }
            else
            {
                LogUtils.Log("[sharesdk-unity-Demo]OnRestoreScen(). path:" + scene.path.ToString() + ", params:null");
            }

        }

        public override void OnResourceInitComplete()
        {

        }

        public override void ClientCallBack(Action<BaseNativeCommond> cmd, string funcName, JsonData param)
        {
            switch (funcName)
            {
                case "OnVisibleChange":
                    break;
                case "OnApplicationPause":
                    // A null payload is ignored. Otherwise the bPause field is read as a string,
                    // converted with StringToBool and sent to both managers. Every other callback
                    // name does nothing.
                    if (param == null)
                        return;
                    bool bPause = param["bPause"].ToString().StringToBool();
                    TSingleton<ObjectManager>.Singleton.OnApplicationPause(bPause);
                    TSingleton<EyeshieldMgr>.Singleton.OnApplicationPause(bPause);
                    break;
                case "OnApplicationQuit":
                    break;
                default:
                    break;
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public override void OnDestory()
        {
            TSingleton<ServerLog>.Singleton.Clear();
        }
    }
}
