/*
 * Describes one POST request that carries bookid and bookplanid as string parameters. The
 * constructor fills a private dictionary with them, and read-only BaseMsgPak overrides return a
 * fixed method, path, type tag and flags, so instances differ only in those two values.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;


namespace MessageData
{
    public class ReqFreeStudyMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this object itself, so any later change a caller makes to it changes the
        /// outgoing parameters.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqFreeStudyMsg(string bookid, string bookplanid)
        {
            // Both keys are distinct literals, so neither Add call can fail on a duplicate key.
            dic.Add("bookid", bookid);
            dic.Add("bookplanid", bookplanid);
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
                return "MessageData.ReqFreeStudy";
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
                return "/api/JieKouV4/FreeZoneStudy";
            }
        }
    }
}
