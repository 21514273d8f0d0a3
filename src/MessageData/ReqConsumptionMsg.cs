/*
 * Describes one POST request whose only parameter is the token passed to the constructor, stored
 * under the key token. Every other member is a read-only override of BaseMsgPak that returns a
 * constant, so one instance always sends the same values.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqConsumptionMsg : BaseMsgPak
    {
        /// <summary>
        /// Params exposes this exact dictionary, so edits made after construction change what the
        /// request carries.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqConsumptionMsg(string token)
        {
            // A null token is stored as a null value, and nothing here checks it.
            dic.Add("token", token);
        }

        public override bool IsSync
        {
            get
            {
                return true;
            }
        }

        public override bool IsParse
        {
            get
            {
                return true;
            }
        }

        public override bool UseJson
        {
            get
            {
                return false;
            }
        }

        public override HTTPMethods Methods
        {
            get
            {
                return HTTPMethods.Post;
            }
        }

        public override string MsgType
        {
            get
            {
                return "MessageData.ReqConsumption";
            }
        }

        public override Dictionary<string, string> Params
        {
            get
            {
                return dic;
            }
        }

        public override IMessageHandler MsgHandler
        {
            get
            {
                return null;
            }
        }

        public override string MsgInterfaceUrl
        {
            get
            {
                return "/api/JieKouV2/GalraFenBiLog";
            }
        }
    }
}
