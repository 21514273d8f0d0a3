/*
 * Static wrappers that pass each message or exception straight to Unity's Debug log at the
 * matching level.
 */
using System;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// The app's log, written through Unity's Debug log.
    /// </summary>
    public static class LogUtils
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }

        public static void LogException(Exception e)
        {
            Debug.LogException(e);
        }
    }
}
