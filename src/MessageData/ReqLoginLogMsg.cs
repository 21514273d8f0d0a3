/*
 * ReqLoginLogMsg fills BaseMsgPak's members for a POST to /api/JieKouV4/LoginLog. It sets UseJson
 * to false and sends an empty parameter dictionary, since its constructor adds nothing. IsSync and
 * IsParse are true, MsgType is "MessageData.ReqLoginLog", and MsgHandler is null. ReqLoginLog is
 * the matching envelope with status, msg and a data type that has no fields.
 */
using System.Collections.Generic;
using SolreLor;
using BestHTTP;
using Newtonsoft.Json;

namespace MessageData
{
    public class ReqLoginLogMsg:BaseMsgPak
    {
        #region implemented abstract members of BaseMsgPak

        /// <summary>
        /// Params returns this same instance, so anything added through Params changes this
        /// object's parameters.
        /// </summary>
        private Dictionary<string, string> dic = new Dictionary<string, string>();

        public  ReqLoginLogMsg()
        {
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
                return "MessageData.ReqLoginLog";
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
                return "/api/JieKouV4/LoginLog";
            }
        }
        #endregion

    }

    public class ReqLoginLog
    {
        public string status;

        public string msg;

        public ReqLoginLogJsonTypes.Data data;
    }
}
