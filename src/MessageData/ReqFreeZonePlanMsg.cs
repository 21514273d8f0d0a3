/*
 * Describes one POST request that carries bookid and mianfeitype as string parameters, which the
 * constructor stores in a private dictionary. Read-only BaseMsgPak overrides return a constant
 * method, path, type tag and flags, so instances differ only in those two values.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqFreeZonePlanMsg : BaseMsgPak
    {
        /// <summary>
        /// Shared through Params by reference, so changes made after construction reach the
        /// request.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqFreeZonePlanMsg(string bookid, string mianfeitype)
        {
            // The literal keys are distinct, so Add cannot throw for duplicates; a null argument
            // becomes a null value.
            dic.Add("bookid", bookid);
            dic.Add("mianfeitype", mianfeitype);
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
                return "MessageData.ReqFreeZonePlan";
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
                return "api/JieKouV4/FreeZonePlan";
            }
        }
    }
}
