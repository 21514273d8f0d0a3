/*
 * Locates the UI root objects in the scene by fixed names ("mCanvas", its "mUIWindowRoot" and
 * "mWindowTop" children, and an "mEventSystem" object), then caches the canvas, scaler, raycaster
 * and event system for getters. InitWindowRoot must run first, because every getter except
 * GetGameObject returns a cached field that is null before then.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolreLor
{
    public class DefaultWindowRootAdapter : IWindowRootAdapter
    {
        private RectTransform mUIWindowRoot;
        private RectTransform mWindowTop;
        private CanvasScaler mCanvasScaler;
        private Transform mEventMask;
        private GraphicRaycaster mGraphicRaycaster;
        private EventSystem mEventSystem;
        private Canvas mCanvas;

        public Canvas GetCanvas()
        {
            return mCanvas;
        }
        public CanvasScaler GetCanvasScaler()
        {
            return mCanvasScaler;
        }

        public EventSystem GetEventSystem()
        {
            return mEventSystem;
        }

        public GameObject GetGameObject()
        {
            // Looks the root up by path on every call instead of using the cached field.
            return GameObject.Find("mCanvas/mUIWindowRoot");
        }

        public GraphicRaycaster GetGraphicRaycasterl()
        {
            return mGraphicRaycaster;
        }

        public virtual void InitWindowRoot()
        {
            // Each lookup expects its object to exist. A missing "mCanvas" or window node makes
            // GetComponent run on null.
            mCanvasScaler = GameObject.Find("mCanvas").GetComponent<CanvasScaler>();
            mUIWindowRoot = GameObject.Find("mCanvas/mUIWindowRoot").GetComponent<RectTransform>();
            mWindowTop = GameObject.Find("mCanvas/mWindowTop").GetComponent<RectTransform>();
            // The event system is searched for only while none is cached. A missing one is logged
            // and stays null.
            if (mEventSystem == null)
            {
                var es = GameObject.Find($"{nameof(mEventSystem)}");
                if (es == null)
                {
                    LogUtils.LogError("can not find event system!");
                }
                else
                {
                    mEventSystem = es.transform.GetComponent<EventSystem>();
                }
            }
            // The raycaster and Canvas are read from the window root's parent, so the root must
            // sit directly under the canvas object.
            mGraphicRaycaster = mUIWindowRoot.parent.GetComponent<GraphicRaycaster>();
            mCanvas = mGraphicRaycaster.GetComponent<Canvas>();
            if (mCanvas != null)
            {
                // An optional "MaskEvent" child of the canvas gets empty pointer-down and click
                // handlers and starts hidden. GetEventMask returns null when it is absent.
                mEventMask = mCanvas.transform.Find("MaskEvent");
                if (mEventMask != null)
                {
                    mEventMask.gameObject.ListenerEvent(EventTriggerType.PointerDown, (e) =>
                    {

                    });
                    mEventMask.gameObject.ListenerEvent(EventTriggerType.PointerClick, (e) =>
                    {

                    });
                    mEventMask.gameObject.SetActive(false);
                }
            }
            // Expand enlarges the canvas area so it is never smaller than the scaler's reference
            // resolution.
            mCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }

        public void IpxSetting()
        {
        }

        public Transform GetWindowTop()
        {
            return mWindowTop;
        }

        public Transform GetEventMask()
        {
            return mEventMask;
        }

        public bool IsEventSystemEnabled()
        {
            // False when no event system was found or its object is inactive in the hierarchy.
            return mEventSystem != null && mEventSystem.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Virtual so subclasses can supply a layer above the window top. This default supplies
        /// none.
        /// </summary>
        public virtual Transform GetWindowTopest()
        {
            return null;
        }

    }
}
