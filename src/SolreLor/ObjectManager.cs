using System.Collections.Generic;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Registry of the live WObjects (they Add themselves when made and Remove themselves when
    /// destroyed). Each frame it ticks the timers and calls Update/LateUpdate of the active ones
    /// that ask for it, as Unity would for a behaviour; app pause reaches all that listen.
    /// </summary>
    public class ObjectManager : TSingleton<ObjectManager>
    {
        private List<WObject> mObjects = new List<WObject>();

        public bool Inited { get; private set; }

        public void Init()
        {
            Inited = true;
        }

        public void Add(WObject o)
        {
            if (o != null && !mObjects.Contains(o))
            {
                mObjects.Add(o);
            }
        }

        public void Remove(WObject o)
        {
            mObjects.Remove(o);
        }

        public void Update()
        {
            TimerManager.Update();
            // A copy, since updates open and close windows.
            foreach (WObject o in mObjects.ToArray())
            {
                IUpdateInterface update = o as IUpdateInterface;
                if (update != null && IsActive(o))
                {
                    update.Update();
                }
            }
        }

        public void LateUpdate()
        {
            foreach (WObject o in mObjects.ToArray())
            {
                ILateUpdateInterface lateUpdate = o as ILateUpdateInterface;
                if (lateUpdate != null && IsActive(o))
                {
                    lateUpdate.LateUpdate();
                }
            }
        }

        public void OnApplicationPause(bool pause)
        {
            foreach (WObject o in mObjects.ToArray())
            {
                IAppEvent appEvent = o as IAppEvent;
                if (appEvent != null)
                {
                    appEvent.AppPause(pause);
                }
            }
        }

        /// <summary>
        /// Destroys every object except those marked DontDestory (toast, dialog box, loader).
        /// </summary>
        public void DestoryAll()
        {
            foreach (WObject o in mObjects.ToArray())
            {
                if (o.DontDestory)
                {
                    continue;
                }
                mObjects.Remove(o);
                if (o.gameObject != null)
                {
                    Object.Destroy(o.gameObject);
                }
            }
        }

        /// <summary>
        /// Forgets all objects without destroying them.
        /// </summary>
        public void Clear()
        {
            mObjects.Clear();
        }

        private static bool IsActive(WObject o)
        {
            return o.gameObject != null && o.activeInHierarchy;
        }
    }
}
