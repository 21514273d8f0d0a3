/*
 * Describes one POST request that sends a StrAddress and a SchoolName as string parameters. The
 * constructor fills a private dictionary once. Every other member is a read-only override of
 * BaseMsgPak that returns a constant, so instances differ only in those two values.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqAddSchoolMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this same instance, so any entries added to it later are sent too.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqAddSchoolMsg(string StrAddress, string SchoolName)
        {
            // The two keys are distinct literals, so Add cannot throw for duplicates, and null
            // arguments are kept as null values.
            dic.Add("StrAddress", StrAddress);
            dic.Add("SchoolName", SchoolName);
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
                return "MessageData.ReqAddSchool";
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
                return "api/JieKouV4/AddSchool";
            }
        }
    }
}
