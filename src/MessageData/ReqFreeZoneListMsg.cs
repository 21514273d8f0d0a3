/*
 * Describes a POST request with no parameters. The constructor does nothing, the dictionary stays
 * empty, and read-only BaseMsgPak overrides give the constant path, type tag and flags, so every
 * instance is alike as constructed.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;


namespace MessageData
{
    public class ReqFreeZoneListMsg : BaseMsgPak
    {
        /// <summary>
        /// Left empty here. Params hands out this same instance, so it gains entries only if other
        /// code adds them.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqFreeZoneListMsg()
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
                return "MessageData.ReqFreeZoneList";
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
                // Returns null, so this request attaches no handler of its own.
                return null;
            }
        }
        public override string MsgInterfaceUrl
        {
            get
            {
                return "/api/JieKouV4/FreeZoneList";
            }
        }
    }
}
