/*
 * Runs UI steps one after another. The Add overloads queue windows, actions, audio or delays. Do
 * dequeues one item and calls its Show with DoNext as the continuation. Each item calls that
 * continuation when it finishes, and DoNext then calls Do again until the queue is empty. Each
 * instance adds itself to the static currents list when built and removes itself when Do finds the
 * queue empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// ui seuence helper
    /// </summary>
    public class UISequeue
    {
        public interface IQueueItem
        {
            void Show(System.Action<string> doNext);
            void Clear();
        }

        public class QueueItem<T>: IQueueItem where T : WWindow, new()
        {
            public string windowName;
            public object windowParam;

            private System.Action<string> doNext;

            public void Show(System.Action<string> doNext)
            {
                this.doNext = doNext;
                var window = TSingleton<UIManager>.Singleton.ShowWindow<T>(windowName, windowParam);
                // The continuation rides on the window's hide event, so the sequence only moves on
                // once this window hides.
                window.onHideAction += doNext;
            }

            public void Clear()
            {
                var window = TSingleton<UIManager>.Singleton.GetWindow<WWindow>(windowName);
                if(window != null)
                {
                    // Unsubscribing keeps a later hide of this window from advancing a sequence
                    // that was cleared.
                    window.onHideAction -= doNext;
                }
            }
        }

        public class QueueAction : IQueueItem
        {
            public System.Action doAction;

            public void Show(System.Action<string> doNext)
            {
                if(doAction != null)
                {
                    doAction.Invoke();
                }

                // This item finishes at once, inside Show, so a run of queued actions executes as
                // nested Do calls within the same frame.
                if (doNext != null)
                    doNext(null);
            }

            public void Clear()
            {
                doAction = null;
            }
        }

        public class QueueDelay : IQueueItem
        {
            public float delayTime;
            LTDescr tDescr;
            public void Show(System.Action<string> doNext)
            {
                // The tween handle is kept so Clear can cancel the timer by id before it fires.
                tDescr =
                LeanTween.delayedCall(delayTime, () =>
                {
                    if (doNext != null)
                        doNext(null);
                });
            }

            public void Clear()
            {
                if(tDescr != null)
                {
                    LeanTween.cancel(tDescr.id);
                    tDescr = null;
                }
            }
        }

        public class QueueAudio : IQueueItem
        {
            public AUDIO_TYPE type;
            private AudioSource mAudioSource;

            public void Show(System.Action<string> doNext)
            {
                mAudioSource = TSingleton<AudioManager>.Singleton.Play(type, () =>
                {
                    LogUtils.Log("audio finished");
                    if (doNext != null)
                        doNext(null);

                    // Nulling the source after the play callback means Clear will not call Stop on
                    // audio that has already finished.
                    mAudioSource = null;
                });
            }

            public void Clear()
            {
                if (mAudioSource != null) mAudioSource.Stop();
            }
        }

        private Queue<IQueueItem> mQueue;

        /// <summary>
        /// Holds every sequence built and not yet finished, so ClearAll can reach all of them.
        /// </summary>
        public static List<UISequeue> currents = new List<UISequeue>();
        public bool running
        {
            get; private set;
        }

        public UISequeue()
        {
            mQueue = new Queue<IQueueItem>();

            currents.Add(this);
            running = false;
        }

        /// <summary>
        /// Every Add returns this so calls chain, e.g. new UISequeue().Add(action).Add(0.5f).Do()
        /// runs the action, then waits half a second before the queue empties and the sequence
        /// deregisters.
        /// </summary>
        public UISequeue Add<T>(string path, object param = null) where T :WWindow, new()
        {
            mQueue.Enqueue(new QueueItem<T>() { windowName = path, windowParam = param });
            return this;
        }

        public UISequeue Add(System.Action doAction)
        {
            mQueue.Enqueue(new QueueAction() { doAction = doAction });
            return this;
        }
        public UISequeue Add(AUDIO_TYPE type)
        {
            mQueue.Enqueue(new QueueAudio() { type = type });
            return this;
        }
        public UISequeue Add(float time)
        {
            mQueue.Enqueue(new QueueDelay() { delayTime = time });
            return this;
        }

        public void Do()
        {
            // Empty queue ends the run: running drops to false and the instance leaves currents.
            if(mQueue.Count <= 0)
            {
                running = false;
                currents.Remove(this);
                return;
            }

            running = true;
            var item =  mQueue.Dequeue();
            item.Show(DoNext);
        }

        private void DoNext(string path)
        {
            // Action, delay and audio items pass null, so only a window path triggers the
            // unsubscribe lookup.
            if (!string.IsNullOrEmpty(path))
            {
                var window = TSingleton<UIManager>.Singleton.GetWindow<WWindow>(path);
                if (window != null)
                {
                    window.onHideAction -= DoNext;
                }
            }
            Do();
        }

        public void Clear()
        {
            foreach(var item in mQueue)
            {
                item.Clear();
            }
            mQueue.Clear();
            running = false;
        }

        public static void ClearAll()
        {
            foreach(var item in currents)
            {
                item.Clear();
            }
            // The list is emptied after each sequence is cleared, so cleared sequences are no
            // longer tracked.
            currents.Clear();
        }
    }
}
