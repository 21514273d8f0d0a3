/*
 * Top-layer debug window that pushes the text of an input field into the websocket layer, either
 * as an outgoing message or as if it had been received. Send WS forwards the text to
 * WebSocketManager.Send only while the socket is open, and Recv WS hands it to OnMessage, the same
 * handler used for incoming messages. The two HTTP buttons are bound to empty handlers, and Cancel
 * closes the window.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class SimulateMsgWindow : WWindow
    {
        public UIButtonExtension btnHttpSend;
        public UIButtonExtension btnHttpRecv;
        public UIButtonExtension btnWSSend;
        public UIButtonExtension btnWSRecv;
        public UIButtonExtension btnCancel;
        public InputField inputMsg;

        /// <summary>
        /// TOPEST puts this window above the other layers.
        /// </summary>
        public override WWindow.LAYER_TYPE WindowLayer
        {
            get { return WWindow.LAYER_TYPE.TOPEST; }
        }

        protected override void InitUI()
        {
            base.InitUI();
            // Buttons and the input field are looked up by child name, so those names must match
            // the prefab.
            btnHttpSend = GetComponent<UIButtonExtension>("Btn_Send_Http");
            btnHttpRecv = GetComponent<UIButtonExtension>("Btn_Recv_Http");
            btnWSSend = GetComponent<UIButtonExtension>("Btn_Send_WS");
            btnWSRecv = GetComponent<UIButtonExtension>("Btn_Recv_WS");
            btnCancel = GetComponent<UIButtonExtension>("btn_Cancel");

            inputMsg = GetComponent<InputField>("InputField");
        }

        protected override void AddEvent()
        {
            base.AddEvent();

            UIManager.AddListenerAndVoice(btnHttpSend, OnSendHttp, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(btnHttpRecv, OnRecvHttp, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(btnWSSend, OnSendWS, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(btnWSRecv, OnRecvWS, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(btnCancel, ToBack, AUDIO_TYPE.COMMON_CLICK);
        }

        public void OnSendHttp()
        {

        }

        public void OnRecvHttp()
        {

        }

        public void OnSendWS()
        {
            // Empty input is ignored.
            if (string.IsNullOrEmpty(inputMsg.text))
            {
                return;
            }

            // When the socket is not open the message is dropped without any notice.
            if (!WebSocketManager.Singleton.IsOpened())
            {
                return;
            }

            WebSocketManager.Singleton.Send(inputMsg.text);
        }

        public void OnRecvWS()
        {
            if (string.IsNullOrEmpty(inputMsg.text))
            {
                return;
            }

            // null is passed as OnMessage's first argument, with the typed text taking the place
            // of a received message.
            WebSocketManager.Singleton.OnMessage(null, inputMsg.text);
        }
    }
}
