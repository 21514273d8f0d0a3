/*
 * Describes a parameterless POST request: the dictionary stays empty, and read-only BaseMsgPak
 * overrides return constant values. Unlike the other parameterless requests in this namespace, it
 * returns false for both IsSync and IsParse. The type tag names the ReqMainBanner class declared
 * alongside.
 */
using System.Collections.Generic;
using UnityEngine;

using SolreLor;
using BestHTTP;

using LitJson;

namespace MessageData
{
    public class ReqMainBannerMsg : BaseMsgPak
    {
        /// <summary>
        /// Never filled here, so Params returns an empty dictionary unless other code adds entries.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public ReqMainBannerMsg()
        {

        }

        /// <summary>
        /// Returns false here, while most requests in this namespace return true, so BaseMsgPak's
        /// handling of this flag differs for this request.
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
                return false;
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
                return "MessageData.ReqMainBanner";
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
                return "/api/JieKouV2/GetShouYeGuangGao";
            }
        }
    }
}
