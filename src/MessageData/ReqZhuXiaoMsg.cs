/*
 * ReqZhuXiaoMsg fills BaseMsgPak's members for a POST to /api/JieKouV4/ZhuXiao. IsSync and IsParse
 * are true, UseJson is false and MsgHandler is null. Its constructor places username and password
 * into the parameter dictionary that Params hands out. ReqZhuXiao carries status, msg and a data
 * type with no fields.
 */
using System.Collections.Generic;
using SolreLor;
using BestHTTP;
using Newtonsoft.Json;

namespace MessageData
{
    public class ReqZhuXiaoMsg:BaseMsgPak
    {
        #region implemented abstract members of BaseMsgPak

        private Dictionary<string, string> dic = new Dictionary<string, string>();

        /// <summary>
        /// Both values go into the dictionary as given, with no checks. Params returns this same
        /// dictionary instance.
        /// </summary>
        public  ReqZhuXiaoMsg(string username,string password)
        {
            dic.Add("username", username);
            dic.Add("password", password);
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
                return "MessageData.ReqZhuXiao";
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
                return "/api/JieKouV4/ZhuXiao";
            }
        }
        #endregion

    }

    public class ReqZhuXiao
    {
        public string status;

        public string msg;

        public ReqZhuXiaoJsonTypes.Data data;
    }
}
