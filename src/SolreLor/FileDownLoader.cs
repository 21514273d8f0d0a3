/*
 * Downloads raw bytes. If a cached copy exists under the hashed temp path it reads that copy;
 * otherwise it fetches from the network and writes the bytes there. complete receives the original
 * url and the bytes. The list overload calls the single-URL overload once for each URL.
 */
using System;
using System.Collections.Generic;
using SolreLor.DownLoad;
using UnityEngine.Networking;

namespace SolreLor
{
    /// <summary>
    /// 普通文件下载器
    /// </summary>
    public class FileDownLoader : DownLoaderBase
    {
        public void DownLoad(string url, Action<string, byte[]> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            // An empty or null url returns without calling any callback.
            if (string.IsNullOrEmpty(url))
                return;
            string localPath = DownLoaderTools.GetlocalPath(url);
            bool bLocal = System.IO.File.Exists(localPath);
            var req = UnityWebRequest.Get(bLocal ? "file://" + localPath : url);
            CreateDownLoader(url, req, (req1) =>
            {
                // Whatever bytes arrive from the network are cached, since nothing decodes or
                // checks them first. A cache hit is not rewritten.
                if (!bLocal)
                {
                    FileUtils.WriteAllBytes(localPath, req1.downloadHandler.data);
                }
                complete?.Invoke(url, req1.downloadHandler.data);
            }, progress, failed, DownLoadType.File);
        }

        public void DownLoad(List<string> url, Action<string, byte[]> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            foreach (string u in url)
            {
                DownLoad(u, complete, progress, failed);
            }
        }
    }
}
