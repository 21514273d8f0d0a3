/*
 * Describes one POST request whose single parameter, NewValues, is whatever string the caller
 * passes, stored unparsed in a private dictionary. IsSync returns false, as it does in two other
 * requests here, while IsParse returns true. The rest are constant BaseMsgPak overrides.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqModifyingDataMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this same instance, so later edits are carried with the request.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqModifyingDataMsg(string NewValues)
        {
            // The value is forwarded as one opaque string, and nothing here checks any structure
            // inside it.
            dic.Add("NewValues", NewValues);
        }

        public override bool IsSync
        {
            get
            {
                return false;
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
                return "MessageData.ReqModifyingData";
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
                return "/api/DengLu/PiLiangXiuGaiZiLiao";
            }
        }
    }
}
