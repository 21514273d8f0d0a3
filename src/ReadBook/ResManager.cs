using System;
using System.IO;
using System.Text;
using BestHTTP;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// The older helper beside BaseMsgPak: posts hand-made "k=v&amp;k=v" forms to the URLS paths on
    /// the configured host, and loads pictures.
    /// </summary>
    public class ResManager
    {
        private static ResManager mInstance;

        public static ResManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ResManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Posts postData as it is to url on the host. onResult gets the reply text, or null when
        /// the request fails. isSync shows the loader until the answer comes.
        /// </summary>
        public void SendURLData(string url, string postData, Action<string> onResult, bool isSync = false)
        {
            if (isSync)
            {
                NetLoader.ShowNow();
            }
            HTTPRequest request = NetWorkManager.CreateMessage(HTTPMethods.Post, PathUtils.CombinePath(TSingleton<Native>.Singleton.Host, url), (res) =>
            {
                if (isSync)
                {
                    NetLoader.HideNow();
                }
                onResult?.Invoke(res);
            }, (error) =>
            {
                if (isSync)
                {
                    NetLoader.HideNow();
                }
                LogUtils.LogError(StringUtils.LinkText("SendURLData failed: ", url, " ", error));
                onResult?.Invoke(null);
            });
            request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
            request.RawData = Encoding.UTF8.GetBytes(postData ?? string.Empty);
            request.Send();
        }

        /// <summary>
        /// Loads the picture at url (or a local file) and hands it over; a failed load hands over
        /// null. An empty url loads nothing.
        /// </summary>
        public void LoadPicture(string url, Action<string, Texture2D> onLoaded, object param = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            if (File.Exists(url))
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(url));
                onLoaded?.Invoke(url, texture);
                return;
            }
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(url, onLoaded, null, (error) => onLoaded?.Invoke(url, null));
        }

        public void ShowImg(RawImage target, string url)
        {
            LoadPicture(url, (path, texture) => target.texture = texture);
        }
    }
}
