/*
 * Fetches textures with UnityWebRequestTexture, using a DownloadHandlerTexture created with
 * readable set to false. Textures fetched from the network have their bytes cached under the
 * hashed temp path. The overload with hashCode also accepts an existing local file path directly
 * and fails at once for other strings that do not start with "http". That overload wraps its
 * callback in a DownLoadCall carrying hashCode, which DownLoaderTools.Abort(hashCode) can then
 * target. The list overload calls the plain overload once for each URL.
 */
using System;
using System.Collections.Generic;
using SolreLor.DownLoad;
using UnityEngine;
using UnityEngine.Networking;

namespace SolreLor
{
    /// <summary>
    /// 网络图片 下载 
    /// </summary>
    public class TextureDownLoader : DownLoaderBase
    {
        public void DownLoad(string url,int hashCode, Action<string, Texture2D> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            if (string.IsNullOrEmpty(url))
                return;
            bool bLocal = false;
            string localPath;
            // A url that is itself an existing file is read in place and never copied into the
            // cache.
            if (System.IO.File.Exists(url))
            {
                bLocal = true;
                localPath = url;
            }
            else
            {
                localPath = DownLoaderTools.GetlocalPath(url);
                bLocal = System.IO.File.Exists(localPath);
                // A string that is neither a file nor an "http" URL fails here, even if a cached
                // copy exists for it.
                if (!url.StartsWith("http"))
                {
                    failed?.Invoke(url);
                    return;
                }
            }
            var req = UnityWebRequestTexture.GetTexture(bLocal ? "file://" + localPath : url);
            DownloadHandlerTexture downHandler = new DownloadHandlerTexture(false);
            req.downloadHandler = downHandler;
            
            // Carries hashCode along with the callback, so an abort by that hash code can find and
            // cancel this request.
            DownLoadCall dp = new DownLoadCall();
            dp.hashCode = hashCode;
            dp.action = (req1) =>
            {
                //下载头像到本地 -- 
                if (!bLocal)
                    FileUtils.WriteAllBytes(localPath, req1.downloadHandler.data);
                Texture2D texture =((DownloadHandlerTexture)req1.downloadHandler).texture;
                complete?.Invoke(url, texture);
            };
            CreateDownLoader(url, req, dp, progress, failed, DownLoadType.Texture);
        }
        
        public void DownLoad(string url, Action<string, Texture2D> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            if (string.IsNullOrEmpty(url))
                return;
            // Unlike the overload above, this one skips the local-file and "http" checks and
            // relies only on the cache lookup.
            string localPath = DownLoaderTools.GetlocalPath(url);
            bool bLocal = System.IO.File.Exists(localPath);
            var req = UnityWebRequestTexture.GetTexture(bLocal ? "file://" + localPath : url);
            DownloadHandlerTexture downHandler = new DownloadHandlerTexture(false);
            req.downloadHandler = downHandler;
            CreateDownLoader(url, req, (req1) =>
            {
                //下载头像到本地 -- 
                if (!bLocal)
                    FileUtils.WriteAllBytes(localPath, req1.downloadHandler.data);
                Texture2D texture =((DownloadHandlerTexture)req1.downloadHandler).texture;
                complete?.Invoke(url, texture);
            }, progress, failed, DownLoadType.Texture);
        }

        public void DownLoad(List<string> url, Action<string, Texture2D> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            foreach (string u in url)
            {
                DownLoad(u, complete, progress, failed);
            }
        }
    }
}
