/*
 * Describes one POST request that carries username, password and invitationcode, plus a DeviceNo
 * value taken from Utils.GetUUID. The constructor fills a private dictionary with all four, and
 * read-only BaseMsgPak overrides return the constant method, path, type tag and flags.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;
using ReadBook;

namespace MessageData
{
    public class ReqLoginMsg : BaseMsgPak
    {
        /// <summary>
        /// Holds the credentials as plain strings for the object's lifetime, and Params returns
        /// this same dictionary.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqLoginMsg(string username, string password, string invitationcode)
        {
            dic.Add("username", username);
            dic.Add("password", password);
            dic.Add("invitationcode", invitationcode);
            // GetUUID is called once, at construction, so the DeviceNo value is fixed for this
            // instance even if the request is sent later.
            dic.Add("DeviceNo", Utils.GetUUID());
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
                return "MessageData.ReqLogin";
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
                return "/api/JieKouV2/denglu/";
            }
        }
    }
}
