/*
 * WSSwitchSceneRecv extends WSReceiver with a WSSceneParam field that holds an integer sceneId.
 */
using System.Net.Sockets;
using UnityEngine;
using MessageData;
using Newtonsoft.Json.Linq;
using System.Timers;

namespace ReadBook
{
    public class WSSceneParam
    {
        public int sceneId;
    }

    public class WSSwitchSceneRecv : WSReceiver
    {
        public WSSceneParam wsParams;
    }
}
