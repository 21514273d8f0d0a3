using System.Collections;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Services that plain classes need from the engine: the name of the app's entry, coroutines
    /// (run on a hidden object of their own), the network manager and the asset bundle folder.
    /// </summary>
    public class MethodManager : TSingleton<MethodManager>
    {
        /// <summary>
        /// Runs the coroutines; it lives on an object that scene loads do not destroy.
        /// </summary>
        private class CoroutineRunner : MonoBehaviour
        {
        }

        private CoroutineRunner mRunner;

        private CoroutineRunner Runner
        {
            get
            {
                if (mRunner == null)
                {
                    GameObject go = new GameObject("MethodManager");
                    Object.DontDestroyOnLoad(go);
                    mRunner = go.AddComponent<CoroutineRunner>();
                }
                return mRunner;
            }
        }

        /// <summary>
        /// Namespace and prefix of the entry class: "ReadBook" gives ReadBook.ReadBookEntry.
        /// </summary>
        public string GetMethodName()
        {
            return "ReadBook";
        }

        public Coroutine DoCoroutine(IEnumerator routine)
        {
            return Runner.StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (mRunner != null)
            {
                mRunner.StopCoroutine(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (mRunner != null)
            {
                mRunner.StopCoroutine(routine);
            }
        }

        public NetWorkManager GetNetWrokManager()
        {
            return NetWorkManager.Singleton;
        }

        /// <summary>
        /// Path of an asset bundle file; bundles ship in StreamingAssets/AssetBundles.
        /// </summary>
        public static string GetResPath(string bundleName)
        {
            return PathUtils.CombinePath(Application.streamingAssetsPath, "AssetBundles", bundleName);
        }

        /// <summary>
        /// Stops every coroutine by destroying the runner; the next DoCoroutine makes a new one.
        /// </summary>
        public void Clear()
        {
            if (mRunner != null)
            {
                Object.Destroy(mRunner.gameObject);
            }
            mRunner = null;
        }
    }
}
