/*
 * Loads textures and sprites from local resources and from URLs into UI graphics. Local loads go
 * through RResourceManager or RPrefab, and URL loads go through TextureDownLoader. Per-graphic
 * downloads are keyed by the graphic's instance id, so a newer request aborts an older one for
 * that graphic. Downloaded textures are kept in four separate stores: mUrlTextures, headIconDic by
 * URL, ImgDic by URL hash and mCacheTextureDic by type plus hash. Only ImgDic and mCacheTextureDic
 * have clear methods, and these destroy the textures they hold.
 */
using SolreLor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace SolreLor
{
    public class RTexture : TSingleton<RTexture>
    {
        /// <summary>
        /// Head icon textures by URL; an entry is never replaced once added, and no method here
        /// clears it.
        /// </summary>
        Dictionary<string, Texture2D> headIconDic = new Dictionary<string, Texture2D>();
        public RTexture()
        { }

        /// <summary>
        /// Passes name straight to RResourceManager with no folder prefix; the suffix defaults to
        /// .png.
        /// </summary>
        public Texture2D LoadTexture(string name, string suffix = ".png")
        {
            return RResourceManager.Singleton.LoadResource(name, typeof(Texture2D), suffix) as Texture2D;
        }

        public Sprite LoadSprite(string name)
        {
            // Names that already contain the prefab texture folder are used as they are; other
            // names are placed under it.
            string _path = name.Contains(RPrefab.PreFabTexturePath) ? name : PathUtils.CombinePath(RPrefab.PreFabTexturePath, name);
            var _prefab = RPrefab.Singleton.Load(_path);
            if (_prefab == null)
            {
                LogUtils.LogError("load texture error! can not find " + name + " in " + RPrefab.PreFabTexturePath);
                return null;
            }

            return _prefab.GetComponent<SpriteRenderer>().sprite;
        }
        public void LoadFromUrl(string url, MaskableGraphic image, Action completed = null, Action failed = null)
        {
            if (image == null || String.IsNullOrEmpty(url))
            {
                return;
            }

            // Aborts any download registered for this graphic before starting a new one under the
            // same id.
            var instntId = image.GetInstanceID();
            DownLoaderTools.Abort(instntId);
            DownLoaderTools.Create<TextureDownLoader>().DownLoad(url, instntId, (remoteurl, texture2d) =>
            {
                if (texture2d == null)
                {
                    failed?.Invoke();
                    return;
                }

                // Sprites cover the whole texture with a bottom-left pivot. A graphic of none of
                // the three types gets nothing assigned, yet completed still runs.
                if (image is Image)
                {
                    var _image = image as Image;
                    // Destroys the previous texture before assigning the new one so replaced
                    // downloads do not pile up in memory; only textures downloaded here are destroyed.
                    ReleaseUrlTexture(_image.sprite);
                    _image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                    mUrlTextures.Add(texture2d);
                }
                else if (image is BaseImage)
                {
                    var _image = image as BaseImage;
                    ReleaseUrlTexture(_image.sprite);
                    _image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                    mUrlTextures.Add(texture2d);
                }
                else if (image is RawImage)
                {
                    if (image != null)
                    {
                        var _image = image as RawImage;

                        // Only textures recorded in mUrlTextures are destroyed, so a texture
                        // assigned from elsewhere is left alone.
                        if (mUrlTextures.Remove(_image.texture))
                            UnityEngine.Object.DestroyImmediate(_image.texture, true);
                        _image.texture = texture2d;
                        mUrlTextures.Add(texture2d);
                    }
                }
                completed?.Invoke();
            }, null, (remoteurl) =>
            {
                failed?.Invoke();
            });
        }

        /// <summary>
        /// Textures created by LoadFromUrl and still on a graphic; only members of this set are
        /// destroyed when replaced.
        /// </summary>
        HashSet<Texture> mUrlTextures = new HashSet<Texture>();

        /// <summary>
        /// Null sprites and sprites not from LoadFromUrl are ignored; the Remove also stops one
        /// texture from being destroyed twice.
        /// </summary>
        private void ReleaseUrlTexture(Sprite sprite)
        {
            if (sprite != null && mUrlTextures.Remove(sprite.texture))
            {
                UnityEngine.Object.DestroyImmediate(sprite.texture, true);
            }
        }

        public void LoadHeadIcon(string url, CircleImage image, Action completed = null, Action failed = null)
        {
            if (image == null || String.IsNullOrEmpty(url))
            {
                return;
            }
            Texture2D texture;
            // A cached entry answers synchronously without downloading, and a cached null counts
            // as failure. Each hit builds a new Sprite over the shared texture.
            if(headIconDic.TryGetValue(url, out texture))
            {
                if(texture == null)
                {
                    failed?.Invoke();
                    return;
                }
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                completed?.Invoke();
                return;
            }

            var instntId = image.GetInstanceID();
            DownLoaderTools.Abort(instntId);
            DownLoaderTools.Create<TextureDownLoader>().DownLoad(url, instntId, (remoteurl, texture2d) =>
            {
                if (texture2d == null)
                {
                    failed?.Invoke();
                    return;
                }
                else
                {
                    // Two downloads of one URL can both finish; the check keeps Add from throwing,
                    // and the first texture stays cached while the image shows the second.
                    if (!headIconDic.ContainsKey(url))
                    {
                        headIconDic.Add(url, texture2d);
                    }
                    image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                    completed?.Invoke();
                }
            }, null, (remoteurl) =>
            {
                failed?.Invoke();
            });
        }

        Dictionary<int, Texture2D> ImgDic = new Dictionary<int, Texture2D>();
        /// <summary>
        /// 下载图片接口 根据图片链接加载图片 图片资源会缓存 如果图片资源已加载 直接返回
        /// </summary>
        /// <param name="url">图片链接</param>
        /// <param name="complete">图片下载好的回调</param>
        /// <param name="progress"></param>
        /// <param name="failed"></param>
        public void LoadImgDownLoadOrLocal(string url, Action<string, Texture2D> complete, Action<string, float> progress = null, Action<string> failed = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Entries are keyed by the URL's hash code, not the URL string.
            var code = url.GetHashCode();

            if (ImgDic ==null)
            {
                ImgDic = new Dictionary<int, Texture2D>();
                ImgDic.Clear();
            }
            // Cache hits complete before this method returns. Nothing is aborted here, so
            // overlapping requests for one URL each download.
            if (ImgDic.ContainsKey(code))
            {
                complete?.Invoke(url, ImgDic[code]);
                return;
            }

            DownLoaderTools.Create<TextureDownLoader>().DownLoad(url, (res, texture) =>
            {
                // A download of the same URL that finished in the meantime is overwritten by this
                // one.
                if (ImgDic.ContainsKey(code))
                {
                    ImgDic[code] = texture;
                }
                else
                {
                    ImgDic.Add(code, texture);
                }
                complete?.Invoke(res, texture);
            }, progress, failed);
        }

        Dictionary<string, Texture2D> mCacheTextureDic = new Dictionary<string, Texture2D>();
        /// <summary>
        /// 加载原始图
        /// </summary>
        /// <param name="url"></param>
        /// <param name="image"></param>
        /// <param name="completed"></param>
        /// <param name="failed"></param>
        public void LoadTextureFormUrl(string imgType, string url, MaskableGraphic image, Action<string, Texture2D> complete, Action<string, float> progress = null, Action<string> failed = null)
        {
            if (image == null || string.IsNullOrEmpty(url) || string.IsNullOrEmpty(imgType))
            {
                return;
            }
            var code = url.GetHashCode();
            // The key joins imgType with the URL hash, so the same URL under two types is cached
            // twice. ClearCacheTextDic removes entries by imgType key prefix.
            var key = StringUtils.AddText(imgType, code.ToString());

            // A hit assigns the cached texture and completes synchronously; these textures are
            // shared and are not destroyed when a graphic's image is replaced.
            if (mCacheTextureDic.ContainsKey(key))
            {
                var cacheTexture = mCacheTextureDic[key];
                if (image is Image)
                {                    
                    var _image = image as Image;
                    _image.sprite = Sprite.Create(cacheTexture, new Rect(0, 0, cacheTexture.width, cacheTexture.height), Vector2.zero);
                }
                else if (image is BaseImage)
                {
                    var _image = image as BaseImage;
                    _image.sprite = Sprite.Create(cacheTexture, new Rect(0, 0, cacheTexture.width, cacheTexture.height), Vector2.zero);
                }
                else if (image is RawImage)
                {
                    if (image != null)
                    {
                        var _image = image as RawImage;
                      
                        _image.texture = cacheTexture;
                    }
                }
                complete?.Invoke(url, cacheTexture);
                return;
            }
            var instntId = image.GetInstanceID();
            DownLoaderTools.Abort(instntId);
            DownLoaderTools.Create<TextureDownLoader>().DownLoad(url, instntId, (remoteurl, texture2d) =>
            {
                if (texture2d == null)
                {
                    // A null texture is reported with the URL and a reason, while a downloader
                    // failure passes failed through directly.
                    failed?.Invoke(StringUtils.LinkText(url, "texture2d == null"));
                    return;
                }

                if (image is Image)
                {
                    var _image = image as Image;                    
                    _image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                }
                else if (image is BaseImage)
                {
                    var _image = image as BaseImage;
                    _image.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
                }
                else if (image is RawImage)
                {
                    if (image != null)
                    {
                        var _image = image as RawImage;
                        _image.texture = texture2d;
                    }
                }

                if (mCacheTextureDic.ContainsKey(key))
                {
                    mCacheTextureDic[key] = texture2d;
                }
                else
                {
                    mCacheTextureDic.Add(key, texture2d);
                }

                complete?.Invoke(remoteurl, texture2d);
            }, progress, failed);
        }

        /// <summary>
        ///  移除 已下载过的图片资源 
        /// </summary>
        public void ClearImgDic()
        {
            if(ImgDic == null)
            {
                return;
            }
            // Iterating a ToList copy allows removal inside the loop; each texture is destroyed
            // even if a graphic still uses it.
            foreach(var pair in ImgDic.ToList())
            {
                UnityEngine.Object.DestroyImmediate(pair.Value);
                ImgDic.Remove(pair.Key);
            }

        }

        /// <summary>
        /// 移除 已下载过的图片资源
        /// </summary>
        public void ClearCacheTextDic(string imgType = null)
        {
            if(mCacheTextureDic ==null)
            {
                return;
            }

            // A null or empty imgType destroys every cached texture; otherwise only keys starting
            // with imgType are removed.
            if(string.IsNullOrEmpty(imgType))
            {
                foreach (var pair in mCacheTextureDic.ToList())
                {
                    UnityEngine.Object.DestroyImmediate(pair.Value);
                    mCacheTextureDic.Remove(pair.Key);
                }
                mCacheTextureDic.Clear();
            }
            else
            {
                foreach (var pair in mCacheTextureDic.ToList())
                {
                    if (pair.Key.StartsWith(imgType))
                    {
                        UnityEngine.Object.DestroyImmediate(pair.Value);
                        mCacheTextureDic.Remove(pair.Key);
                    }
                }
            }
            
        }

    }
}
