/*
 * Fetches audio clips through UnityWebRequestMultimedia and keeps each decoded reply in a temp
 * file named from a hash of the URL, so a later request for the same URL reads that file instead
 * of the network. The overloads with tryOgg first try url + ".ogg" and, if that attempt fails,
 * fall back to the URL as given. Both attempts report the original url to complete and set the
 * clip's name to it. The list overloads call the matching single-URL overload once for each entry,
 * in list order. Every single download passes its request to the base class's CreateDownLoader
 * with DownLoadType.Audio.
 */
using System;
using System.Collections.Generic;
using SolreLor.DownLoad;
using UnityEngine;
using UnityEngine.Networking;

namespace SolreLor
{
    /// <summary>
    ///     声音下载器
    /// </summary>
    public class AudioDownLoader : DownLoaderBase
    {
        public void DownLoad(string url, Action<string, AudioClip> complete, Action<string, float> progress = null,
            Action<string> failed = null, bool tryOgg = false)
        {
            // Fallback attempt, run on a fresh AudioDownLoader with the URL unchanged. If the
            // reply gives a null clip, neither complete nor failed runs. If the download itself
            // fails, failed receives the original url.
            Action resourceDeafulDown = () =>
            {
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(url, (remoteUrl, clip) =>
                {
                    if (clip == null)
                        return;
                    complete?.Invoke(url, clip);
                    clip.name = url;
                }, null, (re) => { failed?.Invoke(url); });
            };
            //下载oggvorbis
            if (tryOgg)
            {
                // For example, "sfx/click" becomes "sfx/click.ogg", which the single-URL overload
                // decodes as OGGVORBIS because of the suffix. Any failure of this attempt starts
                // the fallback, so failed is only reported if the fallback also fails.
                var tryUrl = url + ".ogg";
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(tryUrl, (remoteUrl, clip) =>
                {
                    if (clip == null)
                        return;
                    complete?.Invoke(url, clip);
                    clip.name = url;
                }, null, remotUrl => { resourceDeafulDown(); });
            }
            else
            {
                resourceDeafulDown();
            }
        }

        public void DownLoad(string url, Action<string, AudioClip> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            // An empty or null url returns without calling any callback.
            if (string.IsNullOrEmpty(url))
                return;
            string localPath = DownLoaderTools.GetlocalPath(url);
            bool bLocal = System.IO.File.Exists(localPath);
            // OGGVORBIS stays the type when none of the suffixes below match. ".wav" and ".ogg"
            // are matched case-sensitively, and ".mp3" is matched in both lower and upper case
            // only.
            AudioType type = AudioType.OGGVORBIS;
            if (url.EndsWith(".ogg"))
            {
                type = AudioType.OGGVORBIS;
            }
            else if (url.EndsWith(".wav"))
            {
                type = AudioType.WAV;
            }
            else if (url.EndsWith(".mp3") || url.EndsWith(".MP3"))
            {
                type = AudioType.MPEG;
            }
            var req = UnityWebRequestMultimedia.GetAudioClip(bLocal ? "file://" + localPath : url, type);
            //下载网络资源 
            CreateDownLoader(url, req, (req1) =>
            {
                var clip = DownloadHandlerAudioClip.GetContent(req1);
                // Bytes are written only after they decode into a clip, so a reply that fails to
                // decode is not cached. A cache hit is never rewritten.
                if (!bLocal && clip != null)
                {
                    // The bytes are written only after they decode, so a reply that fails to decode is
                    // not cached.
                    FileUtils.WriteAllBytes(localPath, req1.downloadHandler.data);
                }
                if (clip != null)
                {
                    complete?.Invoke(url, clip);
                }
                else
                {
                    failed?.Invoke(url);
                }
            }, progress, failed, DownLoadType.Audio);
        }

        public void DownLoad(List<string> url, Action<string, AudioClip> complete, Action<string, float> progress = null,
            Action<string> failed = null)
        {
            foreach (string u in url)
            {
                DownLoad(u, complete, progress, failed);
            }
        }

        /// <summary>
        ///  多个资源依次下载
        /// </summary>
        public void DownLoad(List<string> url, Action<string, AudioClip> complete, Action<string, float> progress = null,
            Action<string> failed = null, bool tryOgg = false)
        {
            foreach (string u in url)
            {
                DownLoad(u, complete, progress, failed, tryOgg);
            }
        }
    }
}
