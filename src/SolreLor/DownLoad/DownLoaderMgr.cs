/*
 * Tracks the downloads in flight, keyed in practice by URL, as a singleton. Add registers a
 * DownLoader and starts it, and each loader removes itself by URL when its request finishes. The
 * two GetDownLoading overloads let callers join an existing download for a URL or find every
 * download that a given owner hashCode is waiting on. AbortAll cancels every tracked loader and
 * empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace SolreLor.DownLoad {
    class DownLoaderMgr : TSingleton<DownLoaderMgr> {

        /// <summary>
        /// Only running loaders are kept; entries leave via RemoveDownLoad or AbortAll.
        /// </summary>
        private List<DownLoader> mDownLoading = new List<DownLoader>();

        /// <summary>
        /// Does nothing if no loader with this URL is tracked.
        /// </summary>
        public void RemoveDownLoad(string url) {
            var down = GetDownLoading(url);
            if (down != null) {
                mDownLoading.Remove(down);
            }
        }

        /// <summary>
        /// Aborts each loader in the loop, then clears the list in one step afterwards so the
        /// collection being iterated is not modified.
        /// </summary>
        public void AbortAll() {
            foreach (var downLoader in mDownLoading) {
                downLoader.Abort();
            }
            mDownLoading.Clear();
        }

        /// <summary>
        /// Linear search returning the first loader with a matching URL, or null if none.
        /// </summary>
        public DownLoader GetDownLoading(string url) {
            foreach (var loader in mDownLoading) {
                if (loader.Url == url) {
                    return loader;
                }
            }
            return null;
        }

        /// <summary>
        /// A loader is added at most once, thanks to the break, even if it holds several callbacks
        /// with this hashCode; returns an empty list when nothing matches.
        /// </summary>
        public List<DownLoader> GetDownLoading(int hashCode) {
            List<DownLoader> downLoaders = new List<DownLoader>();
            foreach (var loader in mDownLoading) {
                foreach (var complete in loader.mComplete) {
                    if (complete.hashCode == hashCode) {
                        downLoaders.Add(loader);
                        break;
                    }
                }
            }
            return downLoaders;
        }

        /// <summary>
        /// Registers before starting so that RemoveDownLoad, called when the request finishes, can
        /// find this loader.
        /// </summary>
        public void Add(DownLoader downLoader1) {
            mDownLoading.Add(downLoader1);
            downLoader1.Start();
        }
    }
}
