using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolreLor
{
    /// <summary>
    /// Extension methods of the framework on Unity objects.
    /// </summary>
    public static class UnityExtension
    {
        /// <summary>
        /// Adds a callback for one pointer or drag event of the object, through its EventTrigger.
        /// </summary>
        public static void ListenerEvent(this GameObject go, EventTriggerType type, Action<BaseEventData> callback)
        {
            HotFixAbsClass.ListenerEvent(go, type, callback);
        }

        /// <summary>
        /// The component T of the object named name anywhere under root (CanvasManager.FindGameObj).
        /// </summary>
        public static T CanvasFindGameObj<T>(this Transform root, string name) where T : Component
        {
            return CanvasManager.FindGameObj<T>(root, name);
        }
    }
}
