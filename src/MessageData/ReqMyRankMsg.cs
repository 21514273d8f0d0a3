/*
 * Describes one POST request whose only parameter is stuid, which the constructor stores in a
 * private dictionary. The other members are read-only BaseMsgPak overrides that return constants.
 * ReqBookRankingMsg sends the same stuid key plus bookid to a different path.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqMyRankMsg : BaseMsgPak
    {
        /// <summary>
        /// Shared by reference through Params, so later additions reach the request.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqMyRankMsg(string stuid)
        {
            // A null stuid is stored as a null value, and nothing checks it here.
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
                return "MessageData.ReqMyRank";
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
                return "/api/YueDuV2/MyRanking/";
            }
        }
    }
}
