/*
 * Boots a client on a hot-fixed object. Awake creates the client entry by reflection, and Start
 * hands the entry's adapters to the shared services and starts resource loading. Update gates all
 * further work on two flags: it runs InitGame once after resources are ready, and only after that
 * does it tick the entry and the managers. Native messages arrive as JSON through ClientCallBack
 * and are routed to the entry, which can queue work in the NativeCommonSet that Update drains
 * every fifth frame. OnDestory unhooks the callback, destroys the pools and resets both flags.
 */
using VeltaTia;
using UnityEngine;
using SolreLor;
using LitJson;
using PathologicalGames;

namespace SolreLor
{
    public class ClientApp : HotFixAbsClass
    {
        private GameObject mClientApp;
        private bool mIsResourceSuccessed = false;
        private bool mIsInitGameComplete = false;
        private AbsClientEntry mClientEntry;
        private bool mTestFlag = false;

        public override void Instantiate(HotFixedObject obj)
        {
            // The GameObject comes from the first data slot of the hot-fixed object; it is later
            // passed to AudioManager and to the entry's OnInitGameComplete.
            mClientApp = obj.datas[0].o as GameObject;
        }

        public override void Awake()
        {
            if (ClientMessageDisPatcher.Singleton != null)
            {
                ClientMessageDisPatcher.Singleton.ClientCallBackAction.Add(ClientCallBack);
            }
            
            if(GameConfig.Singleton.GetModel() == GameModel.Release)
            {
                Application.targetFrameRate = 60;
            }
            else
            {
                Application.targetFrameRate = 30;
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            mNativeCommondSet.Clear();

            string methodName = MethodManager.Singleton.GetMethodName();
            GameModel type = GameConfig.Singleton.GetModel();
            // The name is built as method.method plus a suffix: with a method name of Foo, Release
            // gives Foo.FooNativeEntry, any other model gives Foo.FooEntry, and a set mTestFlag
            // appends Test.
            System.Type entryClass = System.Type.GetType(methodName + "." + methodName + (type == GameModel.Release ? "NativeEntry":"Entry") + (mTestFlag ? "Test" : "")); 
            if (entryClass == null)
            {
                LogUtils.LogError("There is no class named " + methodName + "." + methodName + "Entry");
                return;
            }
            // The type must derive from AbsClientEntry, otherwise the as cast leaves mClientEntry
            // null.
            mClientEntry = System.Activator.CreateInstance(entryClass) as AbsClientEntry;
        }

        public override void Start()
        {
            TSingleton<AudioManager>.Singleton.Init(mClientApp);
            TSingleton<PrefsManager>.Singleton.Init();

            // Adapters are set before RResourceManager.Init, so loading already sees them. An
            // entry that leaves an adapter null passes null here, and Native then falls back to
            // its default adapter.
            TSingleton<Native>.Singleton.SetAdapter(mClientEntry.NativeAdapter);
            TSingleton<HttpManager>.Singleton.SetAdapter(mClientEntry.NetWorkAdapter);
            WindowRoot.Singleton.SetAdapter(mClientEntry.WindowRootAdapter);
            Toast.Singleton.SetAdapter(mClientEntry.ToastAdapter);
            DialogBox.Singleton.SetAdapter(mClientEntry.DialogAdapter);
            NetLoader.Singleton.SetAdapter(mClientEntry.NetLoaderAdapter);

            TSingleton<RResourceManager>.Singleton.Init(mClientEntry.ResourceAdapter, () =>
            {
                // Only this callback sets mIsResourceSuccessed, which unblocks the rest of Update.
                mIsResourceSuccessed = true;
                mClientEntry.OnResourceInitComplete();
            });
        }

        private void InitGame()
        {
            if (!TSingleton<ObjectManager>.Singleton.Inited)
            {
                TSingleton<ObjectManager>.Singleton.Init();
            }

            // The flag is set before the Create calls, so later frames do not run InitGame again
            // even if one of those calls throws.
            mIsInitGameComplete = true;

            WindowRoot.Singleton.Create();
            Toast.Singleton.Create();
            DialogBox.Singleton.Create();
            NetLoader.Singleton.Create();
            mClientEntry.OnInitGameComplete(mClientApp);
        }

        public override void OnDestory()
        {
            if (ClientMessageDisPatcher.Singleton != null)
            {
                ClientMessageDisPatcher.Singleton.ClientCallBackAction.Remove(ClientCallBack);
            }
            mClientEntry.OnDestory();
            PoolManager.Pools.DestroyAll();
            MethodManager.Singleton.Clear();

            mNativeCommondSet.Clear();

            mIsResourceSuccessed = false;
            mIsInitGameComplete = false;
        }

        private NativeCommonSet mNativeCommondSet = new NativeCommonSet();
        private long frameCount = 0;
        public override void Update()
        {
            // The post-increment makes frames 0, 5, 10 and so on drain the queue. This runs before
            // the resource check, so queued commands also run while loading.
            if (frameCount++ % 5 == 0)
            {
                mNativeCommondSet.ProcessCommand();//性能优化：原生回调统一每5帧调用一次
            }
  
            if (!mIsResourceSuccessed)
            {
                return;
            }

            if(!mIsInitGameComplete)
            {
                // InitGame runs on the first frame after resources are ready. The return delays
                // the entry's and managers' Update until the following frame.
                InitGame();
                return;
            }
            
            mClientEntry.Update();
            TSingleton<ObjectManager>.Singleton.Update();

            TSingleton<AudioManager>.Singleton.Update();
            TSingleton<PrefsManager>.Singleton.Update();
        }

        public override void LateUpdate()
        {
            if (!this.mIsResourceSuccessed || !mIsInitGameComplete)
            {
                return;
            }
            TSingleton<ObjectManager>.Singleton.LateUpdate();
        }

        /// <summary>
        /// native调用Unity时传递的参数
        /// </summary>
        public void ClientCallBack(string param)
        {
            try
            {
                JsonData jd = JsonMapper.ToObject(param);
                // A message without funName is logged and dropped; params is optional and is
                // passed on as null when absent.
                if (!jd.Keys.Contains("funName"))
                {
                    LogUtils.Log("ClientCallBack Failed:" + param);
                    return;
                }

                string funName = jd["funName"].ToString();
                if (funName == "OnVisibleChange")
                {
                    TSingleton<PrefsManager>.Singleton.SaveImmediate();
                    // isVisible is read as text and parsed to an integer; only 1 counts as
                    // visible.
                    bool isVisible = jd["params"]["isVisible"].ToString().StringToInt() == 1 ? true : false;
                    TSingleton<PermissionManager>.Singleton.OnVisableChanged(isVisible);
                }
                else if (funName == "OnApplicationQuit")
                {
                    TSingleton<PrefsManager>.Singleton.SaveImmediate();
                }


                // Passing mNativeCommondSet.Add lets the entry hand back commands that either run
                // at once or wait for the next five-frame drain.
                mClientEntry.ClientCallBack(mNativeCommondSet.Add, funName, jd.Keys != null && jd.Keys.Contains("params") ? jd["params"] : null);
            }
            catch (System.Exception ex)
            {
                LogUtils.LogException(ex);
            }
        }
    }
}
