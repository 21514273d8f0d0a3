/*
 * Describes one POST request with five string parameters: stuid, content, and three values named
 * imgurl1, imgurl2 and imgurl3. The constructor stores all five in a private dictionary, and
 * read-only BaseMsgPak overrides supply the constant path, type tag and flags.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqGetLeaveMessageMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this instance directly, so later edits change the outgoing parameters.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqGetLeaveMessageMsg(string stuid, string content, string imgurl1, string imgurl2, string imgurl3)
        {
            dic.Add("stuid", stuid);
            dic.Add("content", content);
            // All three imgurl keys are always added, even when a caller has fewer images, so an
            // unused slot holds whatever string or null the caller passed.
            dic.Add("imgurl1", imgurl1);
            dic.Add("imgurl2", imgurl2);
            dic.Add("imgurl3", imgurl3);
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
                return "MessageData.ReqGetLeaveMessage";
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
                return "/api/SystemSetting/LeaveMessage/";
            }
        }
    }
}
