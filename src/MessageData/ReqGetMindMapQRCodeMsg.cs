/*
 * Describes one POST request that carries CourseId and BookId as string parameters. The
 * constructor stores both in a private dictionary, and read-only BaseMsgPak overrides return a
 * fixed method, path, type tag and flags, so instances differ only in those two values.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqGetMindMapQRCodeMsg : BaseMsgPak
    {
        /// <summary>
        /// Exposed unchanged through Params, so any change a caller makes after construction is
        /// sent too.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqGetMindMapQRCodeMsg(string CourseId, string BookId)
        {
            // The keys keep the capitalised spelling given here. The two literals differ, so Add
            // never meets a duplicate.
            dic.Add("CourseId", CourseId);
            dic.Add("BookId", BookId);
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
                return "MessageData.ReqGetMindMapQRCode";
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
                return "api/JieKouV4/SiWeiQr";
            }
        }
    }
}
