/*
 * Small texture cache keyed by URL that counts lookups. GetTexture adds one to an entry's count on
 * each hit and returns null on a miss. AddTexture ignores URLs already present, and evicts the
 * entry with the lowest count when too many are held. Nothing decrements the counts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolreLor
{
    public class LoadedResource
    {
        class ResourceInfo
        {
            public int  refCount;
            public Texture2D texture2D;
            public ResourceInfo(Texture2D texture)
            {
                texture2D = texture;
                refCount = 0;
            }
        }

        /// <summary>
        /// Adds do not evict while Count is 10 or less, so the cache can reach 11 entries. At 11,
        /// one entry is evicted before each new add.
        /// </summary>
        private readonly int maxCount = 10;
        private Dictionary<string, ResourceInfo> mLoadedTexture = new Dictionary<string, ResourceInfo>(10);

        public Texture2D GetTexture(string url)
        {
            if (mLoadedTexture.TryGetValue(url, out ResourceInfo texture))
            {
                texture.refCount += 1;
                return texture.texture2D;
            }

            return null;
        }

        public void AddTexture(string url, Texture2D texture)
        {
            if (mLoadedTexture.ContainsKey(url))
                return;
            if (mLoadedTexture.Count > maxCount)
                RemoveMin();
            mLoadedTexture.Add(url, new ResourceInfo(texture));
        }

        /// <summary>
        /// A tie keeps the first entry in enumeration order. The texture is destroyed only if it
        /// was never fetched, meaning its count is 0. Otherwise the entry leaves the cache but the
        /// texture object is left alive.
        /// </summary>
        private void RemoveMin()
        {
            ResourceInfo tempInfo = null;
            string key = null;
            foreach (var kv in mLoadedTexture)
            {
                if (tempInfo == null)
                {
                    tempInfo = kv.Value;
                    key = kv.Key;
                }
                else if (tempInfo.refCount > kv.Value.refCount)
                {
                    tempInfo = kv.Value;
                    key = kv.Key;
                }
            }

            if (!string.IsNullOrEmpty(key))
            {
                if (tempInfo.refCount <= 0)
                {
                    if (tempInfo.texture2D != null)
                        UnityEngine.Object.Destroy(tempInfo.texture2D);
                }

                mLoadedTexture.Remove(key);
            }
        }
    }
}
