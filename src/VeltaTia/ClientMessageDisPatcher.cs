using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeltaTia
{
    /// <summary>
    /// Receives the messages of the native side (JSON {"funName":..,"params":..}, sent to this
    /// component's ClientCallBack) and hands each to every listener.
    /// </summary>
    public class ClientMessageDisPatcher : MonoBehaviour
    {
        public static ClientMessageDisPatcher Singleton { get; private set; }

        public List<Action<string>> ClientCallBackAction = new List<Action<string>>();

        private void Awake()
        {
            Singleton = this;
        }

        private void OnDestroy()
        {
            if (Singleton == this)
            {
                Singleton = null;
            }
        }

        public void ClientCallBack(string param)
        {
            foreach (Action<string> action in ClientCallBackAction.ToArray())
            {
                action(param);
            }
        }
    }
}
