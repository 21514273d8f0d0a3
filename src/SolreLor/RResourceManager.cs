/*
 * Routes resource loading and unloading through one IResourceAdapter, creating
 * DefaultResourceAdapter on first use when none was supplied. Init replaces the adapter and starts
 * its setup, which reports through completeAction.
 */
using System;
using UnityEngine;

namespace SolreLor
{
    public class RResourceManager : TSingleton<RResourceManager>
    {
        private IResourceAdapter mResourceAdpter;

        private IResourceAdapter ResourceAdpter
        {
            get
            {
                if (mResourceAdpter == null)
                {
                    mResourceAdpter = new DefaultResourceAdapter();
                }

                return mResourceAdpter;
            }
        }

        public void Init(IResourceAdapter resourceAdapter, Action completeAction)
        {
            // Assigning first means a null argument makes the getter below fall back to the
            // default adapter, which is then initialised.
            mResourceAdpter = resourceAdapter;
            ResourceAdpter.Init(completeAction);
        }

        #region Select

        public UnityEngine.Object LoadResource(string resourceFile, Type systemTypeInstance, string suffix)
        {
            return ResourceAdpter.LoadResource(resourceFile, systemTypeInstance, suffix);
        }

        public void UnLoadRessource(string bundleName)
        {
            ResourceAdpter.UnLoadResource(bundleName);
        }

        public void UnLoadResources()
        {
            ResourceAdpter.UnLoadResources();
        }

        #endregion
    }
}
