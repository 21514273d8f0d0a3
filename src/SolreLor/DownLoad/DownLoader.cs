/*
 * Runs one UnityWebRequest as a coroutine and fans its outcome out to many listeners that share
 * the same URL. Callers attach completion, progress and failure callbacks through the constructors
 * or AddCallback, then Start hands the coroutine to MethodManager. Each frame the coroutine
 * reports progress; when the request finishes it removes itself from DownLoaderMgr by URL and then
 * fires either the failure callbacks or a final progress of 1 followed by the completion
 * callbacks. Abort(hashCode) detaches one owner's completion callbacks and cancels the whole
 * request only when none are left.
 */
using SolreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace SolreLor.DownLoad {
    public class DownLoader {
        /// <summary>
        /// Set by Start; Abort stops it only if Start has already run.
        /// </summary>
        private Coroutine mCoroutine;
        private UnityWebRequest mRequest;

        /// <summary>
        /// Public so DownLoaderMgr can look up which owners, by hashCode, are waiting on this
        /// download.
        /// </summary>
        public List<DownLoadCall> mComplete { get; private set; }  = new List<DownLoadCall>();
        private List<Action< string, float>> mProgress = new List<Action<string, float>>();
        private List<Action< string>> mFailed = new List<Action<string>>();

        public DownLoader(string url, UnityWebRequest req, DownLoadCall complete, Action< string, float> progress, Action< string> failed, DownLoadType type) {
            DownLoadType = type;
            Url = url;
            mRequest = req;
            AddCallback(complete, progress, failed);
        }

        public DownLoader(string url, UnityWebRequest req, Action<UnityWebRequest> complete, Action< string, float> progress, Action< string> failed, DownLoadType type) {

            DownLoadType = type;
            Url = url;
            mRequest = req;
            AddCallback(complete, progress, failed);
        }

        /// <summary>
        /// Wraps a bare completion action in a DownLoadCall with hashCode -1, so Abort(hashCode)
        /// only removes it when -1 is passed. Null arguments are skipped, so any of the three may
        /// be left out.
        /// </summary>
        public void AddCallback(Action<UnityWebRequest> complete, Action< string, float> progress, Action< string> failed) {
            if (complete != null) {

                DownLoadCall call = new DownLoadCall();
                call.action = complete;
                call.hashCode = -1;
                mComplete.Add(call);
            }
            if (progress != null) {
                mProgress.Add(progress);
            }
            if (failed != null) {
                mFailed.Add(failed);
            }
        }

        public void AddCallback(DownLoadCall complete, Action< string, float> progress, Action< string> failed) {
            if (complete != null) {
                mComplete.Add(complete);
            }
            if (progress != null) {
                mProgress.Add(progress);
            }
            if (failed != null) {
                mFailed.Add(failed);
            }
        }

        public string Url { get; private set; }
        public DownLoadType DownLoadType { get; private set; }
        /// <summary>
        /// Must be called once after all callbacks for this run are in place; DownLoaderMgr.Add
        /// calls it right after registering the loader.
        /// </summary>
        public void Start() {
            mCoroutine = MethodManager.Singleton.DoCoroutine(StartDownLoad());
        }

        private IEnumerator StartDownLoad() {
            // The send is not awaited here; the loop below polls isDone instead.
            mRequest.SendWebRequest();
            while (!mRequest.isDone) {
                foreach (var s in mProgress) {
                    s?.Invoke(mRequest.url, mRequest.downloadProgress);
                }
                // Yields once per frame, so progress callbacks see downloadProgress about once per
                // frame until the request is done.
                yield return 1;
            }
            // Unregisters from the manager before any callback runs, so a callback that requests
            // the same URL again starts a new loader instead of joining this finished one.
            DownLoaderMgr.Singleton.RemoveDownLoad(Url);
            if (mRequest.isNetworkError || mRequest.isHttpError) {
                // Walks backwards so RemoveAt(i) does not shift the entries still to be visited;
                // each callback receives Url, not the request's possibly redirected url.
                for (var i = mFailed.Count - 1; i >= 0; i--) {
                    mFailed[i]?.Invoke(Url);
                    mFailed.RemoveAt(i);
                    LogUtils.LogError("Downloader err! url="+mRequest.url+", reason:"+mRequest.error);
                }
                yield break;
            }

            // On success, every progress listener gets a final value of 1 before any completion
            // callback runs.
            for (var i = mProgress.Count - 1; i >= 0; i--) {
                mProgress[i]?.Invoke(Url, 1);
                mProgress.RemoveAt(i);
            }

            // Completion callbacks run last-registered first and are removed as they run, leaving
            // the lists empty after a successful run.
            for (var i = mComplete.Count - 1; i >= 0; i--) {
                mComplete[i]?.action?.Invoke(mRequest);
                mComplete.RemoveAt(i);
            }
        }

        /// <summary>
        /// Removes every completion callback tagged with hashCode; e.g. owners 5 and 7 registered,
        /// Abort(5) leaves 7 and returns false, then Abort(7) empties the list, cancels the request
        /// and returns true.
        /// </summary>
        public  bool Abort(int hashCode) {
            for (var i = mComplete.Count - 1; i >= 0; i--) {
                if (mComplete[i].hashCode == hashCode) {
                    mComplete.RemoveAt(i);
                }
            }
            if (mComplete.Count <= 0) {
                Abort();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops polling, drops all listeners and aborts and disposes the request; it does not
        /// remove this loader from DownLoaderMgr's list.
        /// </summary>
        public  void Abort() {
            if (mCoroutine != null) {
                MethodManager.Singleton.StopCoroutine(mCoroutine);
            }

            mProgress.Clear();
            mFailed.Clear();
            mComplete.Clear();
            mRequest.Abort();
            mRequest.Dispose();
        }
    }
}
