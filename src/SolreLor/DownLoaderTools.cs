/*
 * Static helpers around the shared DownLoaderMgr. They create loader objects, abort running
 * downloads by URL, by caller hash code or all at once, and map a URL to its cache file. Aborting
 * by hash code removes a download from the manager only when the DownLoader's Abort(hashCode)
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SolreLor.DownLoad;
using UnityEngine;
using UnityEngine.Networking;

namespace SolreLor
{
    /// <summary>
    /// 短线下载 工具
    /// </summary>
    public static class DownLoaderTools
    {
        public static T Create<T>() where T : DownLoaderBase, new()
        {
            return new T();
        }

        public static void AbortAll()
        {
            TSingleton<DownLoaderMgr>.Singleton.AbortAll();
        }

        /// <summary>
        /// The action runs whether or not the download was removed, but not when no download is
        /// running for the url.
        /// </summary>
        public static void Abort(string url, int hashCode, Action action = null)
        {
            DownLoader l_downloader = TSingleton<DownLoaderMgr>.Singleton.GetDownLoading(url);
            if (l_downloader == null)
                return;
            if (l_downloader.Abort(hashCode))
            {
                TSingleton<DownLoaderMgr>.Singleton.RemoveDownLoad(url);
            }
            if (action != null)
                action.Invoke();
        }
        /// <summary>
        /// Aborts the download for every caller and always removes it from the manager.
        /// </summary>
        public static void Abort(string url, Action action = null)
        {
            DownLoader l_downloader = TSingleton<DownLoaderMgr>.Singleton.GetDownLoading(url);
            if (l_downloader == null)
                return;
            l_downloader.Abort();
            TSingleton<DownLoaderMgr>.Singleton.RemoveDownLoad(url);
            if (action != null)
                action.Invoke();
        }

        /// <summary>
        /// Looks at each running download tied to hashCode. Any whose Abort(hashCode) returns true
        /// is removed from the manager by its Url.
        /// </summary>
        public static void Abort(int hashCode)
        {
            List<DownLoader> l_loaders = TSingleton<DownLoaderMgr>.Singleton.GetDownLoading(hashCode);
            for (int i = l_loaders.Count - 1; i >= 0; i--)
            {
                if (l_loaders[i].Abort(hashCode))
                    TSingleton<DownLoaderMgr>.Singleton.RemoveDownLoad(l_loaders[i].Url);
            }
        }

        /// <summary>
        /// The cache file is the MD5 of the whole URL plus its extension, placed under TempPath.
        /// For example, "…/a.png" maps to TempPath/&lt;md5&gt;.png. A URL with no extension gets
        /// none, and any query string becomes part of the extension.
        /// </summary>
        public static string GetlocalPath(string url)
        {
            return PathUtils.CombinePath(PathUtils.TempPath,Tools.GetStringMd5(url) + Path.GetExtension(url));
        }
    }
}
