/*
 * Describes one POST request that carries Category and WhereLieBie as string parameters, which the
 * constructor stores in a private dictionary. IsSync returns false and IsParse returns true; the
 * method, path and type tag are constant BaseMsgPak overrides.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqShareDataMsg : BaseMsgPak
    {
        /// <summary>
        /// Params returns this instance directly, so later edits change the parameters that are
        /// sent.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();
        public ReqShareDataMsg(string Category, string WhereLieBie)
        {
            // The two literal keys differ, so Add cannot throw for duplicates, and null arguments
            // are kept as null values.
            dic.Add("Category", Category);
            dic.Add("WhereLieBie", WhereLieBie);
        }

        /// <summary>
        /// This is one of only three requests in this namespace that return false for IsSync.
        /// </summary>
        public override bool IsSync
        {
            get
            {
                return false;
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
                return "MessageData.ReqShareData";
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
                return "/api/DengLu/fenxiang";
            }
        }
    }
}
