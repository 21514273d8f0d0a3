/*
 * ReqSetYinPinHistoryMsg fills BaseMsgPak's members for a POST to /api/jiekouV4/SetYinPinHistory.
 * It sends YinPinId and ShiChang as string parameters set in the constructor. Unlike the other
 * request classes here, its IsSync is false, while IsParse stays true and MsgHandler is null.
 * ReqSetYinPinHistory is the matching envelope with status, msg and a Data of two ints.
 */
using System.Collections.Generic;
using SolreLor;
using BestHTTP;
using Newtonsoft.Json;
using MessageData.ReqSetYinPinHistoryJsonTypes;

namespace MessageData
{
    public class ReqSetYinPinHistory
    {
        public Data data;

        public string status;

        public string msg;
    }

    public class ReqSetYinPinHistoryMsg:BaseMsgPak
    {
        #region implemented abstract members of BaseMsgPak

        private Dictionary<string, string> dic = new Dictionary<string, string>();
        
        /// <summary>
        /// Each key is added once per new object, so the Dictionary.Add calls cannot hit a
        /// duplicate key. Null values are stored as given.
        /// </summary>
        public  ReqSetYinPinHistoryMsg(string YinPinId, string ShiChang)
        {
            dic.Add("YinPinId", YinPinId);
            dic.Add("ShiChang", ShiChang);
        }

        public override bool IsSync {
            get {
                return false;
            }
        }

        public override bool IsParse {
            get {
                return true;
            }
        }

        public override bool UseJson {
            get {
                return false;
            }
        }

        public override BestHTTP.HTTPMethods Methods {
            get {
                return HTTPMethods.Post;
            }
        }

        public override string MsgType {
            get {
                return "MessageData.ReqSetYinPinHistory";
            }
        }

        public override Dictionary<string, string> Params {
            get {
                return dic;
            }
        }

        public override IMessageHandler MsgHandler {
            get {
                return null;
            }
        }

        public override string MsgInterfaceUrl {
            get {
                return "/api/jiekouV4/SetYinPinHistory";
            }
        }
        #endregion

    }
}
