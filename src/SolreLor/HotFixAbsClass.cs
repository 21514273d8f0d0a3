using System;
using UnityEngine;
using UnityEngine.EventSystems;
using VeltaTia;

namespace SolreLor
{
    /// <summary>
    /// Base of a script that a host MonoBehaviour (VeltaTia.Launcher) drives: the host passes its
    /// objects to Instantiate and forwards the Unity messages.
    /// </summary>
    public abstract class HotFixAbsClass
    {
        /// <summary>
        /// Adds a callback for one pointer or drag event of the object, through its EventTrigger
        /// (added when missing).
        /// </summary>
        public static void ListenerEvent(GameObject go, EventTriggerType type, Action<BaseEventData> callback)
        {
            EventTrigger trigger = go.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = go.AddComponent<EventTrigger>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener((data) => callback(data));
            trigger.triggers.Add(entry);
        }

        public virtual void Instantiate(HotFixedObject obj)
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void LateUpdate()
        {
        }

        public virtual void OnDestory()
        {
        }
    }
}
