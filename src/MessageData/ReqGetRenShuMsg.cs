/*
 * Describes one POST request that carries courseid, ggid and num as string parameters. The
 * constructor stores the three in a private dictionary, and read-only BaseMsgPak overrides return
 * the constant method, path, type tag and flags, so only those values vary.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqGetRenShuMsg : BaseMsgPak
    {
        /// <summary>
        /// Handed out as it is by Params, so later additions are sent too.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqGetRenShuMsg(string courseid, string ggid, string num)
        {
            dic.Add("courseid", courseid);
            dic.Add("ggid", ggid);
            // num arrives as a string and is passed on unparsed, and nothing here checks that it
            // is numeric.
            dic.Add("num", num);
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
                return "MessageData.ReqGetRenShu";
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
                // Returned as written, with no leading slash.
                return "api/JieKouV4/YiGouRenShu";
            }
        }
    }
}
