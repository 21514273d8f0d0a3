/*
 * Describes one POST request whose single parameter is courseid, which the constructor stores in a
 * private dictionary. All other members are read-only BaseMsgPak overrides with constant results,
 * so instances differ only in that value.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqFreeStudyNumMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this same dictionary, so it is shared with whatever reads the request.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqFreeStudyNumMsg(string courseid)
        {
            dic.Add("courseid", courseid);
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
                return "MessageData.ReqFreeStudyNum";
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
                // The path is returned exactly as written, without a leading slash; how it is
                // joined to a host is decided outside this class.
                return "api/JieKouV4/FreeZoneStudyNum";
            }
        }
    }
}
