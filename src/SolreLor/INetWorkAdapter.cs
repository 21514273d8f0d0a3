/*
 * Defines a request message and its callbacks. A BaseMsgPak subclass fixes the endpoint, HTTP
 * method, reply type and flags. Callers chain the Add and Set methods to fill in parameters and
 * callbacks, then call Send. Send passes the message, its own CallBackClass and its host to the
 * HttpManager singleton, choosing the JSON path when UseJson is true and the form path otherwise.
 * Init stores the global parse and toast callbacks on the current adapter.
 */
using System;
using System.Collections.Generic;
using BestHTTP;

namespace SolreLor
{
    /// <summary>
    ///     请求管理类，可以设置网络请求成功的回掉与失败
    /// </summary>
    public class CallBackClass
    {
        /// <summary>
        /// Receives the deserialised reply object, or the raw reply string when MsgType is empty.
        /// </summary>
        public Action<object> successedAction;

        /// <summary>
        /// Called with no arguments on transport failure, a missing header field, or a rejected
        /// status code.
        /// </summary>
        public Action failedAction;

        /// <summary>
        /// For a rejected code this takes precedence over onCodeMsgAction and the global toast. It
        /// receives only the code number as text.
        /// </summary>
        public Action<string> onToastAction;

        public Action<string,string> onCodeMsgAction;
    }


    public abstract class BaseMsgPak
    {
        /// <summary>
        /// For GET or CombineParams messages these go into the query string and are cleared;
        /// otherwise they are sent as form fields.
        /// </summary>
        public virtual Dictionary<string, string> Params { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Read only on the UseJson path, where the values become the JSON body.
        /// </summary>
        public virtual Dictionary<string, object> JsonParams { get; } = new Dictionary<string, object>();

        /// <summary>
        /// 二进制上传参数  有参数的话  只能用post提交
        /// </summary>
        public virtual Dictionary<string, KeyValuePair<byte[], string>> BinaryParams { get; } =
            new Dictionary<string, KeyValuePair<byte[], string>>();
        /// <summary>
        /// 默认拼接到Url里的参数 不管是不是get （Methods ==Get也加入拼接）
        /// </summary>
        public virtual Dictionary<string, string> DefaultCombinParams { get; } = new Dictionary<string, string>();
        public abstract string MsgType { get; }

        public abstract HTTPMethods Methods { get; }
        public abstract IMessageHandler MsgHandler  { get; }
        /// <summary>
        /// -1 means unset, and SetDefaultParams then replaces it with 99999. The private setter
        /// means only SetRightCode changes it from outside the class.
        /// </summary>
        public virtual int RightErrorCode { get; private set;} = -1;
        private CallBackClass callBack = new CallBackClass();
        private string mHost = string.Empty; 
        /// <summary>
        /// When false, source, token, UUID and the 99999 default are not applied.
        /// </summary>
        public virtual bool SetDefaultParams { get; private set; } = true;

        public abstract string MsgInterfaceUrl { get; }
        public abstract bool IsSync { get; }
        public virtual bool IsInit => false;
        public virtual bool UseJson => false;
        /// <summary>
        /// When true and a global parse callback exists, the reply header is checked and "data" is
        /// passed to that callback before the success callback.
        /// </summary>
        public abstract bool IsParse { get; }
        public virtual bool CombineParams { get; private set; } = false;
        public BaseMsgPak Send()
        {
            if (UseJson)
            {
                TSingleton<HttpManager>.Singleton.SendMessageJson(this,callBack,mHost);
            }
            else
            {
                TSingleton<HttpManager>.Singleton.SendMessage(this, callBack,mHost);
            }

            return this;
        }

        public BaseMsgPak SetOnComplete(Action<object> action)
        {
            callBack.successedAction = action;
            return this;
        }

        public BaseMsgPak SetOnFiled(Action action)
        {
            callBack.failedAction = action;
            return this;
        }
        
        public BaseMsgPak SetOnToast(Action<string> action)
        {
            callBack.onToastAction = action;
            return this;
        }

        public BaseMsgPak SetOnCodeMsg(Action<string,string> action)
        {
            callBack.onCodeMsgAction = action;
            return this;
        }

        /// <summary>
        /// Arguments alternate between key and value, and a repeated key keeps its last value. For
        /// example, AddParams("a","1","b","2") sets a=1 and b=2. An odd count adds nothing and
        /// returns null, so a further chained call would throw NullReferenceException.
        /// </summary>
        public BaseMsgPak AddParams(params string[] strParams)
        {
            if (strParams.Length % 2 != 0)
            {
                return null;
            }

            for (int i = 0; i < strParams.Length; i += 2)
            {
                this.Params[strParams[i]] = strParams[i + 1];
            }
            return this;
        }
        /// <summary>
        /// 该请求会拼接进Url里  不管是Post还是Get
        /// </summary>
        /// <param name="strParams"></param>
        /// <returns></returns>
        public BaseMsgPak AddCombinParams(params string[] strParams)
        {
            // Same pairing rule as AddParams: an odd count adds nothing and returns null.
            if (strParams.Length % 2 != 0)
            {
                return null;
            }

            for (int i = 0; i < strParams.Length; i += 2)
            {
                this.DefaultCombinParams[strParams[i]] = strParams[i + 1];
            }
            return this;
        }

        /// <summary>
        /// The entry is stored under fieldName, replacing any earlier one. It holds the bytes and
        /// the file name sent with that part.
        /// </summary>
        public BaseMsgPak AddBinaryParam(string fieldName, byte[] content, string fileName = "")
        {
            if (BinaryParams == null)
            {
                return this;
            }
            BinaryParams[fieldName] = new KeyValuePair<byte[], string>(content, fileName);
            return this;
        }

        /// <summary>
        /// An empty host, which is the default, makes GetUrl use Native.Host.
        /// </summary>
        public BaseMsgPak SetHost(string host)
        {
            this.mHost = host;
            return this;
        }

        public BaseMsgPak SetRightCode(int code)
        {
            RightErrorCode = code;
            return this;
        }
        
        public static void Init(Action<LitJson.JsonData,bool> parseCallback, Action<string> toastCallback)
        {
            TSingleton<HttpManager>.Singleton.parseCallback = parseCallback;
            TSingleton<HttpManager>.Singleton.toastCallback = toastCallback;
        }
    }
}
