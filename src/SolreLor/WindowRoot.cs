/*
 * Builds the UI root through a swappable adapter and wires its transform, top layer and canvas
 * rect into the UIManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// The UI root of the loaded scene, found through the adapter (SetAdapter first). Create
    /// wraps the window root object and hands the window layers and the canvas to UIManager.
    /// </summary>
    public class WindowRoot : WObject
    {
        private static WindowRoot mInstance;

        private IWindowRootAdapter mAdapter;

        public static WindowRoot Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    // Made on first use; every caller then shares this one instance.
                    mInstance = new WindowRoot();
                }
                return mInstance;
            }
        }

        public IWindowRootAdapter Adapter
        {
            get
            {
                if (mAdapter == null)
                {
                    // If nothing was set before first access, the default adapter is made and
                    // kept; a later SetAdapter replaces it for later calls only.
                    mAdapter = new DefaultWindowRootAdapter();
                }
                return mAdapter;
            }
        }

        public Canvas Canvas
        {
            get { return Adapter.GetCanvas(); }
        }

        public CanvasScaler CanvasScaler
        {
            get { return Adapter.GetCanvasScaler(); }
        }

        public override bool DontDestory
        {
            get { return true; }
        }

        public void SetAdapter(IWindowRootAdapter adapter)
        {
            mAdapter = adapter;
        }

        public void Create()
        {
            // The root must be built before GetGameObject is read, and Init must run before
            // transform is used below.
            Adapter.InitWindowRoot();
            Adapter.IpxSetting();
            Init(Adapter.GetGameObject());

            UIManager manager = TSingleton<UIManager>.Singleton;
            manager.mWindowRoot = transform;
            manager.mWindowTop = Adapter.GetWindowTop();
            // canvasRect stays null when the adapter gives no canvas.
            manager.canvasRect = Canvas != null ? Canvas.transform as RectTransform : null;
        }
    }
}
