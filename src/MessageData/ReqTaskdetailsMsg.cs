/*
 * Describes one POST request that carries stuid and bookid as string parameters, which the
 * constructor stores in a private dictionary. Read-only BaseMsgPak overrides return constant
 * values, and the type tag names the ReqTaskdetails class declared alongside. ReqBookRankingMsg
 * sends the same two keys to another path.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqTaskdetailsMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this instance by reference, so later edits are sent too.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqTaskdetailsMsg(string stuid, string bookid)
        {
            // The literal keys are distinct, so Add cannot throw on duplicates.
            dic.Add("stuid", stuid);
            dic.Add("bookid", bookid);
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
                return "MessageData.ReqTaskdetails";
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
                return "/api/YueDuV2/ZuoYeList/";
            }
        }
    }
}
