/*
 * Resolves resource paths to asset bundles and falls back to Resources when no bundle is mapped.
 * Init first loads every bundle whose name contains "shared_" synchronously. Then, only when no
 * load is running or done, it starts a coroutine that loads the Init-type bundles one at a time
 * into mLoadedObject, calls OnLoadSuccessed and, a tenth of a second later, the stored completion
 * action. LoadResource opens a missing bundle synchronously on demand into the same dictionary, so
 * a bundle that is already loaded is reused. UnLoadResources releases timers, pooled objects, both
 * bundle sets and the asset map, and refuses to run while the Init load is in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Security.Cryptography;
using PathologicalGames;
using System.Collections.Generic;
namespace SolreLor
{
    public class DefaultResourceAdapter : IResourceAdapter
    {
        /// <summary>
        /// Shared bundles are loaded once and kept until UnLoadResources; LoadSharedBundle does
        /// nothing while this list is non-empty.
        /// </summary>
        protected List<AssetBundle> mSharedBundle = new List<AssetBundle>();
        /// <summary>
        /// Loaded bundles keyed by bundle name, filled both by the coroutine loader and by
        /// on-demand synchronous loads.
        /// </summary>
        protected Dictionary<string, AssetBundle> mLoadedObject = new Dictionary<string, AssetBundle>();
        protected string mStrResourcePath = string.Empty;

        /// <summary>
        /// None before Init or after UnLoadResources, Loading while the coroutine runs, Loaded
        /// afterwards; Init starts a load only from None.
        /// </summary>
        protected LoadStatus LoadStaus;
        protected System.Action mCompleteAction;

        protected enum DownLoadStatus
        {
            None = 0,
            DownLoading,
            DownLoaded,
        }

        protected enum LoadStatus
        {
            None = 0,
            Loading,
            Loaded,
        }
        private string GetMD5(byte[] bytes)
        {
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            // Returns the hash as upper-case hex without separators, which is 32 characters for
            // any input.
            return System.BitConverter.ToString(md5Provider.ComputeHash(bytes)).Replace("-", string.Empty).ToUpper();
        }

        #region IResourceAdapter
        public void Init(System.Action completeAction = null)
        {
            // A null argument keeps the previously stored completion action, so a later Init()
            // still fires it.
            if (completeAction != null)
                mCompleteAction = completeAction;

            LoadSharedBundle();
            // Calling Init again while Loading or Loaded loads no static bundles and does not
            // invoke the completion action.
            if (LoadStaus == LoadStatus.None)
            {
                LoadStaticBundles(BundleType.Init, () =>
                {
                    OnLoadSuccessed();
                    // The action is read when the delay ends, so an UnLoadResources call within
                    // that 0.1 s sets it to null and nothing runs.
                    LeanTween.delayedCall(0.1f, () => { if (mCompleteAction != null) mCompleteAction(); });
                });
            }
        }

        public Object LoadResource(string resourceFile, System.Type systemTypeInstance, string suffix)
        {
            // The bundle name comes from the asset map and the asset name from the path's file
            // name. If there is no mapping, no name, or the bundle cannot be loaded, the full path
            // goes to Resources.Load. A bundle that opens but lacks the asset returns null without
            // trying Resources.
            string bundleName = RAssetMap.Singleton.GetBundelName(resourceFile);
            if (!string.IsNullOrEmpty(bundleName))
            {
                string assetName = PathUtils.GetFileNameFormURL(resourceFile, false);
                if (!string.IsNullOrEmpty(assetName))
                {
                    AssetBundle ab;
                    if (!mLoadedObject.TryGetValue(bundleName, out ab))
                        ab = LoadAssets(bundleName);
                    if (ab != null)
                    {
                        return systemTypeInstance != null ? ab.LoadAsset(assetName, systemTypeInstance) : ab.LoadAsset(assetName);
                    }

                }
            }
            return Resources.Load(resourceFile, systemTypeInstance);

        }

        public void UnLoadResources()
        {
            // While the Init coroutine is running nothing is released and LoadStaus stays Loading.
            if (LoadStaus == LoadStatus.Loading)
            {
                LogUtils.LogError("UnLoadResource Error! Resource Loading!");
                return;
            }
            TimerManager.Clear();
            TSingleton<ObjectManager>.Singleton.Clear();
            mCompleteAction = null;

            foreach (AssetBundle ab in mLoadedObject.Values)
            {
                // Unload(false) frees the bundles but keeps assets already taken from them;
                // UnloadUnusedAssets below then reclaims the ones nothing references.
                ab.Unload(false);
            }
            mLoadedObject.Clear();

            foreach (AssetBundle ab in mSharedBundle)
            {
                ab.Unload(false);
            }
            mSharedBundle.Clear();
            RAssetMap.Singleton.Clear();

            DownLoaderTools.AbortAll();
            Resources.UnloadUnusedAssets();
            LoadStaus = LoadStatus.None;

            System.GC.Collect();
        }

        public void UnLoadResource(string bundleName)
        {
            // Unload(true) also destroys assets loaded from this bundle. The entry is removed
            // inside the foreach and the loop breaks right after, so the enumerator is never
            // advanced past the change.
            foreach (KeyValuePair<string, AssetBundle> pair in mLoadedObject)
            {
                if (pair.Key == bundleName)
                {
                    pair.Value.Unload(true);
                    mLoadedObject.Remove(bundleName);
                    break;
                }
            }
        }
        #endregion

        protected virtual void OnLoadSuccessed()
        {

        }

        /// <summary>
        /// 加载公用Bundle。一定会被加载的项。
        /// </summary>
        protected void LoadSharedBundle()
        {

            if (mSharedBundle.Count > 0)
                return;

            // Any bundle whose name contains "shared_" counts as shared; bundles that fail to load
            // are skipped without a log.
            List<string> shareTypes = RAssetMap.Singleton.GetAllBundleName().FindAll(item => item.Contains("shared_"));
            if (shareTypes != null)
            {
                for (int i = 0; i < shareTypes.Count; ++i)
                {
                    AssetBundle ab = AssetBundle.LoadFromFile(GetABPath(shareTypes[i]));
                    if (ab != null)
                    {
                        mSharedBundle.Add(ab);
                    }
                }
            }
        }
        protected void LoadStaticBundles(BundleType types, System.Action loadComplete)
        {
            MethodManager.Singleton.DoCoroutine(LoadStaticBundle(types, loadComplete));
        }

        IEnumerator LoadStaticBundle(BundleType types, System.Action loadComplete)
        {
            // Marks the load as running, which blocks UnLoadResources and repeated Init calls
            // until Loaded is set at the end.
            LoadStaus = LoadStatus.Loading;
            yield return 1;

            List<string> bundleNames = new List<string>();
            bundleNames.AddRange(RAssetMap.Singleton.GetBundleByType(types));

            // Drops bundles already loaded, for example by an earlier on-demand LoadResource, then
            // removes duplicates in first-seen order, so [a, b, a] with a already loaded becomes
            // [b].
            List<string> haveBundels = new List<string>(mLoadedObject.Keys);
            bundleNames.RemoveAll(item => haveBundels.Contains(item));
            List<string> bundleSet = new List<string>();
            //去重
            foreach (string item in bundleNames)
            {
                if (!bundleSet.Contains(item))
                    bundleSet.Add(item);
            }
            for (int i = 0; i < bundleSet.Count; ++i)
            {
                //分帧加载，每一个资源包加载之前都等待一帧，提高效率.因为是ResourceRequest是异步，中间会有等待
                yield return 1;
                // Each bundle's coroutine is awaited before the next one starts, so loads run one
                // at a time.
                yield return MethodManager.Singleton.DoCoroutine(LoadAssets(bundleSet[i], mLoadedObject));
            }

            LoadStaus = LoadStatus.Loaded;
            if (loadComplete != null)
                loadComplete();

        }


        IEnumerator LoadAssets(string assetBundleName, Dictionary<string, AssetBundle> loadedObject)
        {
            yield return 1;
            //1,检测是否已经加载,如果已经加载就返回

            AssetBundle ab;
            // Checked again because an on-demand load may have added this bundle after the list
            // was built.
            if (loadedObject.TryGetValue(assetBundleName, out ab))
                yield break;

            string path = GetABPath(assetBundleName);

            if (string.IsNullOrEmpty(path))
                yield break;

            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(path);
            yield return bundleLoadRequest;

            AssetBundle myLoadedAssetBundle = bundleLoadRequest.assetBundle;
            // A failed bundle is logged and skipped, and the outer loop still goes on and calls
            // loadComplete.
            if (myLoadedAssetBundle == null)
            {
                LogUtils.Log("Failed to load AssetBundle! " + path);
                yield break;
            }
            loadedObject.Add(assetBundleName, myLoadedAssetBundle);
        }

        /// <summary>
        /// Synchronous counterpart used by LoadResource; returns the cached bundle when one is
        /// present.
        /// </summary>
        AssetBundle LoadAssets(string assetBundleName)
        {
            AssetBundle ab = null;
            if (mLoadedObject.TryGetValue(assetBundleName, out ab))
                return ab;

            string path = GetABPath(assetBundleName);

            if (string.IsNullOrEmpty(path))
                return null;

            ab = AssetBundle.LoadFromFile(path);
            // A failed load stores nothing, so later lookups try the file again.
            if (ab != null)
                mLoadedObject.Add(assetBundleName, ab);
            return ab;
        }

        string GetABPath(string ab)
        {
            return MethodManager.GetResPath(ab);
        }
    }

}
