/*
 * Describes one POST request whose pageindex, pagesize and stuid values are stored as strings in a
 * private dictionary. Read-only BaseMsgPak overrides return the constant method, path, type tag
 * and flags. The tag names the ReqShoppingMall class declared alongside.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqShoppingMallMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this instance itself, so later edits reach the request.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqShoppingMallMsg(string pageindex, string pagesize, string stuid)
        {
            // pageindex and pagesize arrive as strings and are forwarded unparsed, so nothing here
            // rejects zero, negative or non-numeric values.
            dic.Add("pageindex", pageindex);
            dic.Add("pagesize", pagesize);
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
                return "MessageData.ReqShoppingMall";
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
                return "/api/YueDuV2/IntegralMall/";
            }
        }
    }
}
