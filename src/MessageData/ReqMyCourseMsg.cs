/*
 * Describes a parameterless POST request. The constructor and the dictionary are both empty, and
 * read-only BaseMsgPak overrides supply the constant path, type tag and flags, so instances are
 * identical as constructed.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqMyCourseMsg : BaseMsgPak
    {
        /// <summary>
        /// Params hands out this empty dictionary itself, so it holds entries only if other code
        /// adds them.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqMyCourseMsg()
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
                return "MessageData.ReqMyCourse";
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
                // Returns null, so the request itself attaches no message handler.
                return null;
            }
        }

        public override string MsgInterfaceUrl
        {
            get
            {
                // Returned exactly as written, trailing slash included.
                return "/api/JieKouV2/GetMyKeCheng/";
            }
        }
    }
}
