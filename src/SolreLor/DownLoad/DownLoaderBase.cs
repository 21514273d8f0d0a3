/*
 * Keeps one download per URL. Each CreateDownLoader overload asks the DownLoaderMgr singleton for
 * a DownLoader already running for the url. When none comes back, it builds one and registers it
 * with the manager. Otherwise it adds the caller's callbacks to the existing one. The result is
 * also stored in mDownLoader, so a later call on the same instance replaces it.
 */
using System;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine;

namespace SolreLor.DownLoad
{
    /// <summary>
    /// 下载的base
    /// </summary>
    public class DownLoaderBase
    {
        protected DownLoader mDownLoader;

        protected DownLoader CreateDownLoader(string url, UnityWebRequest uwr, DownLoadCall action, Action<string, float> progress, Action<string> failed, DownLoadType type)
        {
            mDownLoader = TSingleton<DownLoaderMgr>.Singleton.GetDownLoading(url);
            if (mDownLoader == null)
            {
                mDownLoader = new DownLoader(url, uwr, action, progress, failed, type);
                TSingleton<DownLoaderMgr>.Singleton.Add(mDownLoader);
            }
            else
            {
                // The download is already running, so the uwr and type passed in are not used
                // here; only the callbacks are added.
                mDownLoader.AddCallback(action, progress, failed);
            }
            return mDownLoader;
        }

        /// <summary>
        /// Works like the overload above, but the completion callback is a plain
        /// Action&lt;UnityWebRequest&gt; rather than a DownLoadCall.
        /// </summary>
        protected DownLoader CreateDownLoader(string url, UnityWebRequest uwr, Action<UnityWebRequest> action, Action<string, float> progress, Action<string> failed, DownLoadType type)
        {
            mDownLoader = TSingleton<DownLoaderMgr>.Singleton.GetDownLoading(url);
            if (mDownLoader == null)
            {
                mDownLoader = new DownLoader(url, uwr, action, progress, failed, type);
                TSingleton<DownLoaderMgr>.Singleton.Add(mDownLoader);
            }
            else
            {
                mDownLoader.AddCallback(action, progress, failed);
            }
            return mDownLoader;
        }
    }

    public class DownLoadCall
    {
        public int hashCode;
        public Action<UnityWebRequest> action;
    }
}
