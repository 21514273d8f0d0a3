/*
 * Describes one POST request that carries stuid and bookid as string parameters. The constructor
 * stores both in a private dictionary, and read-only BaseMsgPak overrides fix the HTTP method,
 * path, type tag and flags, so instances differ only in those two values.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;


namespace MessageData
{
    public class ReqBookRankingMsg : BaseMsgPak
    {
        /// <summary>
        /// Returned by reference through Params, so later changes to it alter the parameters this
        /// instance sends.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqBookRankingMsg(string stuid, string bookid)
        {
            // The keys are distinct literals, so Add never hits a duplicate.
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
                return "MessageData.ReqBookRanking";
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
                return "/api/YueDuV2/MyBookRanking/";
            }
        }
    }
}
