/*
 * Defines the scene base class that SwitchSceneManager enters and leaves: each subclass sets
 * mSceneType in its constructor, and the manager calls Enter, then Work, then Leave on the old
 * scene when switching away; a plain holder of two strings for showing a window also lives here.
 */
namespace ReadBook
{
    using SolreLor;
    using System;

    public class SceneBase
    {
        protected SceneType mSceneType;
        public SceneType sceneType
        {
            get { return mSceneType; }
        }
        protected GameData gameData
        {
            get { return GameData.Singleton; }
        }
        public SceneBase()
        {
            mSceneType = SceneType.None;
        }
        protected void AddCallback<T>(int actionId, Action<WSReceiver> action)
        {
            WebSocketManager.Singleton.AddCallback<T>(actionId, action);
        }
        protected void RemoveCallback(int actionId)
        {
            WebSocketManager.Singleton.RemoveCallback(actionId);
        }
        /// <summary>
        /// Hides the dialog box only when it is active in the hierarchy, then every window of type
        /// WWindow.
        /// </summary>
        public static void HideWindows()
        {
            if (DialogBox.Singleton.activeInHierarchy)
                DialogBox.Singleton.Hide();
            UIManager.Singleton.HideWindows<WWindow>();
        }
        public virtual void Enter()
        {
            LogUtils.Log("Scene Enter " + mSceneType);
        }
        /// <summary>
        /// Empty by default; SwitchSceneManager calls it on every EnterScene, including re-entry of
        /// the current type.
        /// </summary>
        public virtual void Work(WSSwitchSceneRecv recv)
        {

        }
        public virtual void Leave()
        {
            LogUtils.Log("Scene Leave " + mSceneType);
        }
        /// <summary>
        /// Casts any int to SceneType without a range check.
        /// </summary>
        public bool IsEqual(int sceneId)
        {
            return mSceneType == (SceneType)sceneId;
        }
        public bool IsEqual(SceneType sceneType)
        {
            return mSceneType == sceneType;
        }
    }

    public class ExcellentShowWindowParam
    {
        public string JsonData;
        public string bkid;
    }
}
