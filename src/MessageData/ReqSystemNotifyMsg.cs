/*
 * Describes a parameterless POST request. The constructor and the dictionary are both empty, and
 * read-only BaseMsgPak overrides return the constant path, type tag and flags. The tag names the
 * ReqSystemNotify class declared alongside.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqSystemNotifyMsg : BaseMsgPak
    {
        /// <summary>
        /// Params hands out this empty dictionary itself, so it gains entries only from other code.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqSystemNotifyMsg()
        {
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
                return "MessageData.ReqSystemNotify";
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
                // The request itself attaches no handler.
                return null;
            }
        }

        public override string MsgInterfaceUrl
        {
            get
            {
                // Returned as written, with no leading slash.
                return "api/JieKouV2/SystemNotify";
            }
        }
    }
}
