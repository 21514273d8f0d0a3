/*
 * Describes one POST request whose only parameter is stuid, which the constructor stores in a
 * private dictionary. All other members are read-only BaseMsgPak overrides that return constants.
 * The type tag names the ReqShoppingAddress class declared alongside.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqShoppingAddressMsg : BaseMsgPak
    {
        /// <summary>
        /// Params exposes this same dictionary, so edits made after construction are sent too.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqShoppingAddressMsg(string stuid)
        {
            // A null stuid is stored as a null value without any check.
            dic.Add("stuid", stuid);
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
                return "MessageData.ReqShoppingAddress";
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
                // Returned as written, trailing slash included.
                return "/api/YueDuV2/MyShippingAddress/";
            }
        }
    }
}
