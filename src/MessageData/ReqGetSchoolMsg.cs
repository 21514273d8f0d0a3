/*
 * Describes one POST request whose only parameter is StrAddress, which the constructor stores in a
 * private dictionary. ReqAddSchoolMsg sends the same StrAddress key plus SchoolName to a different
 * path. All other members here are read-only BaseMsgPak overrides that return constants.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqGetSchoolMsg : BaseMsgPak
    {
        /// <summary>
        /// Returned by reference from Params, so edits made after construction reach the request.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqGetSchoolMsg(string StrAddress)
        {
            // A null address is kept as a null value, and nothing validates it here.
            dic.Add("StrAddress", StrAddress);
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
                return "MessageData.ReqGetSchool";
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
                return "/api/JieKouV4/SelectSchool";
            }
        }
    }
}
