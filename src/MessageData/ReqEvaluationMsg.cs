/*
 * Describes one POST request with three string parameters, bookplanid, stuid and sourcetype, which
 * the constructor copies into a private dictionary. Read-only BaseMsgPak overrides return a
 * constant path, type tag and flags, so only those three values vary between instances.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqEvaluationMsg : BaseMsgPak
    {
        /// <summary>
        /// Handed out by reference through Params, so entries added later are sent along with the
        /// constructor's three.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqEvaluationMsg(string bookplanid, string stuid, string sourcetype)
        {
            // The three literal keys differ, so Add cannot throw on duplicates, and null arguments
            // are stored as null values.
            dic.Add("bookplanid", bookplanid);
            dic.Add("stuid", stuid);
            dic.Add("sourcetype", sourcetype);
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
                return "MessageData.ReqEvaluation";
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
                return "/api/jiekouV4/GetPaper/";
            }
        }
    }
}
