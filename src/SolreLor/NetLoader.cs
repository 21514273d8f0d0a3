/*
 * Keeps one lazily created loading indicator whose prefab path and behaviour come from a swappable
 * adapter, which is DefaultNetLoaderAdapter unless another is set. Create loads the object under
 * the UI manager's top window and hides it. ShowNow and HideNow toggle it and do nothing while no
 * object is loaded. SetAdapter has to be called before Create for that adapter's path to be used.
 */
using UnityEngine;

namespace SolreLor
{
    public class NetLoader : WObject
    {
        private static NetLoader mInstance;

        private INetLoaderAdapter mAdapter;

        public static NetLoader Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new NetLoader();
                }
                return mInstance;
            }
        }

        public INetLoaderAdapter Adapter
        {
            get
            {
                if (mAdapter == null)
                {
                    mAdapter = new DefaultNetLoaderAdapter();
                }
                return mAdapter;
            }
        }

        public void SetAdapter(INetLoaderAdapter adapter)
        {
            mAdapter = adapter;
        }

        public override bool DontDestory => true;

        public void Create()
        {
            // Adapter.GetPath() is evaluated before the base Create runs, so mAdapter is filled
            // from here on for InitUI and Show, unless SetAdapter(null) clears it.
            Create(mInstance, Adapter.GetPath(), UIManager.Singleton.mWindowTop);

            if ((mInstance.gameObject != null))
            {
                mInstance.SetActive(false);
                return;
            }

            LogUtils.LogWarning("NetLoader prefab is null. If you need it, save prefab under the \"" + Adapter.GetPath() + "\" path.");
        }

        protected override void InitUI()
        {
            if (mAdapter != null)
            {
                mAdapter.OnInitUI(transform);
            }
        }

        public override void Show()
        {
            base.Show();

            if (mAdapter != null)
            {
                mAdapter.OnShow();
            }
        }

        public static void ShowNow()
        {
            if (Singleton.gameObject != null)
            {
                Singleton.Show();
            }
        }

        public static void HideNow()
        {
            if (Singleton.gameObject != null)
            {
                Singleton.Hide();
            }
        }



    }
}
