/*
 * Describes one POST request whose only parameter is the url string given to the constructor.
 * Every other member is a read-only BaseMsgPak override that returns a constant, so instances
 * differ only in that value.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqGetQRCodeMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this same dictionary rather than a copy.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqGetQRCodeMsg(string url)
        {
            // Uses the indexer rather than Add, so an existing key would be overwritten instead of
            // throwing; with one key in a fresh dictionary, both behave the same.
            dic["url"] = url;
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
                return "MessageData.ReqGetQRCode";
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
                return "/api/JieKouV4/ShareQr";
            }
        }
    }
}
