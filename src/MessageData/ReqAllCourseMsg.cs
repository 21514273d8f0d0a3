/*
 * Describes a parameterless POST request: the dictionary stays empty, and read-only BaseMsgPak
 * overrides supply the constant path, type tag and flags. The type tag string is the
 * namespace-qualified name of the ReqAllCourse class declared alongside it.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqAllCourseMsg : BaseMsgPak
    {
        /// <summary>
        /// Never filled by this class, so Params hands out an empty dictionary unless other code
        /// adds to it.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqAllCourseMsg()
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
                return "MessageData.ReqAllCourse";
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
                // A null handler is returned, so this request object supplies no response handling
                // of its own.
                return null;
            }
        }

        public override string MsgInterfaceUrl
        {
            get
            {
                return "/api/JieKouV2/GetAllKeCheng";
            }
        }
    }
}
