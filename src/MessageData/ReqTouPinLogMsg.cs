/*
 * ReqTouPinLogMsg fills BaseMsgPak's members for a POST to /api/JieKouV4/TouPinLog. IsSync and
 * IsParse are true, UseJson is false and MsgHandler is null. The constructor puts the single
 * DeviceIP parameter into the dictionary that Params returns. ReqTouPinLog is the matching
 * envelope of status, msg and a data type without fields.
 */
using System.Collections.Generic;
using SolreLor;
using BestHTTP;
using Newtonsoft.Json;

namespace MessageData
{
    public class ReqTouPinLogMsg:BaseMsgPak
    {
        #region implemented abstract members of BaseMsgPak

        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// The value is stored as given, so a null DeviceIP is kept as a null value under its key.
        /// </summary>
        public  ReqTouPinLogMsg(string DeviceIP)
        {
            dic.Add("DeviceIP", DeviceIP);
        }

        public override bool IsSync {
            get {
                return true;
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
                return "MessageData.ReqTouPinLog";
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
                return "/api/JieKouV4/TouPinLog";
            }
        }
        #endregion

    }

    public class ReqTouPinLog
    {
        public string status;

        public string msg;

        public ReqTouPinLogJsonTypes.Data data;
    }
}
