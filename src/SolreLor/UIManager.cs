using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace SolreLor
{
    /// <summary>
    /// Opens windows by prefab path into the layers that WindowRoot.Create hands over, keeps the
    /// open ones in the order shown (the last one is on top, and gets the back key), keeps hidden
    /// ones for their next show, and blocks input while any owner asks for it.
    /// </summary>
    public class UIManager : TSingleton<UIManager>
    {
        public enum BackOption
        {
            None = 0,
            NeedBackRoot = 1,
        }

        public Transform mWindowRoot;
        public Transform mWindowTop;
        public RectTransform canvasRect;

        // Every window made by ShowWindow and not destroyed, by path, shown or hidden.
        private Dictionary<string, WWindow> mWindows = new Dictionary<string, WWindow>();
        // The open windows, in the order they were shown.
        private List<WWindow> mShowWindows = new List<WWindow>();
        // Owners that turned input off; input is on while none is left.
        private HashSet<object> mEventLockers = new HashSet<object>();
        // Windows that take no clicks while a dialog covers them, with the covering dialog.
        private Dictionary<WWindow, WWindow> mFadedWindows = new Dictionary<WWindow, WWindow>();

        /// <summary>
        /// The click runs the type's sound, then action.
        /// </summary>
        public static void AddListenerAndVoice(UIButtonExtension btn, UnityAction action, AUDIO_TYPE type = AUDIO_TYPE.COMMON_CLICK)
        {
            btn.onClick.AddListener(() =>
            {
                TSingleton<AudioManager>.Singleton.Play(type);
                if (action != null)
                {
                    action();
                }
            });
        }

        /// <summary>
        /// Shows the window of prefabPath, making it (InitUI, AddEvent) the first time, and puts it
        /// on top of its layer. A window already open is shown again with the new param.
        /// </summary>
        public T ShowWindow<T>(string prefabPath, object param = null) where T : WWindow, new()
        {
            WWindow window;
            mWindows.TryGetValue(prefabPath, out window);
            if (window != null && (window.gameObject == null || !(window is T)))
            {
                DestroyWindow(window);
                window = null;
            }
            if (window == null)
            {
                window = new T();
                GameObject go = TSingleton<RPrefab>.Singleton.Instantiate(prefabPath, GetLayerRoot(window.WindowLayer));
                if (go == null)
                {
                    LogUtils.LogError("ShowWindow: no prefab at " + prefabPath);
                    return null;
                }
                // Listed before InitUI runs, so a window that InitUI opens goes above this one.
                mWindows[prefabPath] = window;
                mShowWindows.Add(window);
                window.Init(go, prefabPath);
            }
            else
            {
                mShowWindows.Remove(window);
                mShowWindows.Add(window);
                window.transform.SetAsLastSibling();
            }
            window.Show(param);
            return (T)window;
        }

        /// <summary>
        /// The open window of prefabPath, or null.
        /// </summary>
        public T GetWindow<T>(string prefabPath) where T : WWindow
        {
            foreach (WWindow window in mShowWindows)
            {
                if (window.PrefabPath == prefabPath)
                {
                    return window as T;
                }
            }
            return null;
        }

        /// <summary>
        /// Hides the open window of prefabPath; immediate also destroys it.
        /// </summary>
        public void HideWindow(string prefabPath, bool immediate)
        {
            WWindow window = GetWindow<WWindow>(prefabPath);
            if (window != null)
            {
                HideWindow(window, immediate);
            }
        }

        /// <summary>
        /// Hides every open window that is a T (WWindow: all); immediate also destroys them.
        /// </summary>
        public void HideWindows<T>(bool immediate = false) where T : WWindow
        {
            foreach (WWindow window in mShowWindows.ToArray())
            {
                if (window is T)
                {
                    HideWindow(window, immediate);
                }
            }
        }

        public bool HasWindowActive()
        {
            foreach (WWindow window in mShowWindows)
            {
                if (window.activeInHierarchy)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides and destroys every window made by ShowWindow, except those marked DontDestory.
        /// </summary>
        public void DestoryWindows()
        {
            foreach (WWindow window in new List<WWindow>(mWindows.Values))
            {
                if (!window.DontDestory)
                {
                    HideWindow(window, true);
                }
            }
        }

        public void SendMsg(string windowPath, string key, object msg = null)
        {
            WWindow window = GetWindow<WWindow>(windowPath);
            if (window != null)
            {
                window.OnRevMsg(key, msg);
            }
        }

        /// <summary>
        /// Delivers the message to every open window that is a T.
        /// </summary>
        public void SendMsg<T>(string key, object msg = null) where T : WWindow
        {
            foreach (WWindow window in mShowWindows.ToArray())
            {
                if (window is T)
                {
                    window.OnRevMsg(key, msg);
                }
            }
        }

        /// <summary>
        /// The back key goes to the top shown window. When it answers true and is still shown,
        /// it goes back (ToBack), unless it is a back root. False when no window is shown.
        /// </summary>
        public bool OnEscPress()
        {
            WWindow window = GetTopWindow(null);
            if (window == null)
            {
                return false;
            }
            if (window.OnEscPress() && window.activeInHierarchy && window.mBackOption != BackOption.NeedBackRoot)
            {
                window.ToBack();
            }
            return true;
        }

        /// <summary>
        /// enabled false turns input off for owner; input comes back when every owner that turned
        /// it off has turned it on again. Returns whether input is now on.
        /// </summary>
        public bool SetEventSystemEnabled(object owner, bool enabled)
        {
            if (enabled)
            {
                mEventLockers.Remove(owner);
            }
            else
            {
                mEventLockers.Add(owner);
            }
            bool on = mEventLockers.Count == 0;
            EventSystem eventSystem = WindowRoot.Singleton.Adapter.GetEventSystem();
            if (eventSystem != null && eventSystem.gameObject.activeSelf != on)
            {
                eventSystem.gameObject.SetActive(on);
            }
            return on;
        }

        /// <summary>
        /// window (a dialog) now covers the top window: the top window takes no clicks until
        /// window hides and FadeInTopWindow runs.
        /// </summary>
        public void FadeOutTopWindow(WWindow window)
        {
            WWindow top = GetTopWindow(window);
            if (top == null || mFadedWindows.ContainsKey(top))
            {
                return;
            }
            CanvasGroup group = top.GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.blocksRaycasts = false;
                mFadedWindows[top] = window;
            }
        }

        /// <summary>
        /// Gives the clicks back to the windows that window covered, unless window is shown
        /// again (a dialog opening its next queued message).
        /// </summary>
        public void FadeInTopWindow(WWindow window, bool fade)
        {
            if (window.activeInHierarchy)
            {
                return;
            }
            foreach (KeyValuePair<WWindow, WWindow> pair in new List<KeyValuePair<WWindow, WWindow>>(mFadedWindows))
            {
                if (pair.Value != window)
                {
                    continue;
                }
                mFadedWindows.Remove(pair.Key);
                if (pair.Key.gameObject != null)
                {
                    pair.Key.GetComponent<CanvasGroup>().blocksRaycasts = true;
                }
            }
        }

        /// <summary>
        /// Called by WWindow.Hide: a window that stayed hidden leaves the open list, and is
        /// destroyed if it asks for that.
        /// </summary>
        internal void OnWindowHidden(WWindow window)
        {
            if (window.gameObject != null && window.gameObject.activeSelf)
            {
                return;
            }
            mShowWindows.Remove(window);
            if (window.WindowDestroyCondition == DestroyCondition.Immediate)
            {
                DestroyWindow(window);
            }
        }

        /// <summary>
        /// Forgets a window whose GameObject is destroyed.
        /// </summary>
        internal void RemoveWindow(WWindow window)
        {
            mShowWindows.Remove(window);
            mFadedWindows.Remove(window);
            WWindow kept;
            if (window.PrefabPath != null && mWindows.TryGetValue(window.PrefabPath, out kept) && kept == window)
            {
                mWindows.Remove(window.PrefabPath);
            }
        }

        private void HideWindow(WWindow window, bool immediate)
        {
            window.Hide();
            if (immediate)
            {
                DestroyWindow(window);
            }
        }

        private void DestroyWindow(WWindow window)
        {
            RemoveWindow(window);
            if (window.gameObject != null)
            {
                Object.Destroy(window.gameObject);
            }
        }

        /// <summary>
        /// The top shown window other than except: the highest layer, then the last shown.
        /// </summary>
        private WWindow GetTopWindow(WWindow except)
        {
            WWindow top = null;
            foreach (WWindow window in mShowWindows)
            {
                if (window == except || !window.activeInHierarchy)
                {
                    continue;
                }
                if (top == null || window.WindowLayer >= top.WindowLayer)
                {
                    top = window;
                }
            }
            return top;
        }

        private Transform GetLayerRoot(WWindow.LAYER_TYPE layer)
        {
            switch (layer)
            {
                case WWindow.LAYER_TYPE.TOP:
                    return mWindowTop;
                case WWindow.LAYER_TYPE.TOPEST:
                    Transform topest = WindowRoot.Singleton.Adapter.GetWindowTopest();
                    return topest != null ? topest : mWindowTop;
                default:
                    return mWindowRoot;
            }
        }
    }
}
