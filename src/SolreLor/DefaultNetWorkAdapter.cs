/*
 * Builds and sends BestHTTP requests for BaseMsgPak messages and interprets their JSON replies.
 * SendMessage sends Params and BinaryParams as form data, and SendMessageJson sends JsonParams as
 * a JSON body. Before sending, both add default parameters, build the URL with GetUrl and, for
 * IsSync messages, disable UI input and schedule a loading indicator. Replies go to OnSuccessed,
 * which cancels that pending indicator and checks the status field against the message's expected
 * code through ProcessErrorCode. It may hand the "data" field to OnParse, and then, through a
 * zero-delay LeanTween call, deserialises the reply into the type named by MsgType. Transport
 * failures go to OnFailed, which restores the UI and calls the failed callback.
 */
using BestHTTP;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using UnityEngine;
using LitJson;
using System.Text;

namespace SolreLor
{
    public class DefaultNetWorkAdapter : INetWorkAdapter
    {
        /// <summary>
        /// Set through HttpManager.parseCallback. It receives the reply's "data" field and the
        /// message's IsInit flag, but only for messages whose IsParse is true and whose status was
        /// accepted.
        /// </summary>
        public Action<JsonData, bool> OnParse { get; set; }
        /// <summary>
        /// Global fallback toast, used by ProcessErrorCode only when the callback has neither
        /// onToastAction nor onCodeMsgAction.
        /// </summary>
        public Action<string> OnToast { get; set; }

        /// <summary>
        /// Returns true only when errorCode equals rightCode. A failing code above 10000, other
        /// than 99999, returns false with no toast. Any other failing code goes to onToastAction
        /// with the number as text; if that is unset, to onCodeMsgAction; if that is also unset, to
        /// OnToast with the message, or the number when the message is empty. For example, 20001
        /// fails silently, while 500 with no per-message handlers toasts the server's message.
        /// </summary>
        protected virtual bool ProcessErrorCode(int errorCode, string errorMesage,int rightCode,CallBackClass callback)
        {
            //非成功的返回错误码 
            if (errorCode != rightCode)
            {
                string tip = errorCode.ToString();
                if (errorCode > 10000 && errorCode != 99999)
                {
                    return false;
                }

                if (callback.onToastAction != null)
                {
                    callback.onToastAction.Invoke(tip);
                }
                else if (callback.onCodeMsgAction != null)
                {
                    callback.onCodeMsgAction.Invoke(errorCode.ToString(),errorMesage);
                }
                else
                {
                    OnToast?.Invoke(string.IsNullOrEmpty(errorMesage) ? errorCode.ToString() : errorMesage);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds source, token and UUID from Native to Params, skipping any that are empty. If the
        /// message has not set its own expected code, it sets 99999.
        /// </summary>
        protected virtual void SetDefaultParams(BaseMsgPak msg)
        {
            if (!string.IsNullOrEmpty(TSingleton<Native>.Singleton.Source))
            {
                 msg.AddParams("source", TSingleton<Native>.Singleton.Source);
            }

            if (!string.IsNullOrEmpty(TSingleton<Native>.Singleton.Token))
            {
                 msg.AddParams("token", TSingleton<Native>.Singleton.Token);
            }

            if (!string.IsNullOrEmpty(TSingleton<Native>.Singleton.UUID))
            {
                msg.AddParams("UUID", TSingleton<Native>.Singleton.UUID);
            }
            // -1 is the unset value of RightErrorCode. After this step, an unset message treats
            // 99999 as success.
            if (msg.RightErrorCode == -1)
            {
                msg.SetRightCode(99999);
            }
        }

        /// <summary>
        /// Empty hook that runs before every send. An override can fill DefaultCombinParams here,
        /// and GetUrl then appends them.
        /// </summary>
        protected virtual void SetDefaultCombinParams(BaseMsgPak msg)
        {
        }
        /// <summary>
        /// An empty host falls back to Native.Host. For example, a GET with Params {a=1, b=2} and
        /// DefaultCombinParams {v=3} gives host/path?a=1&amp;b=2&amp;v=3, with every key and value
        /// escaped by EscapeURL.
        /// </summary>
        protected virtual string GetUrl(BaseMsgPak msg,string host)
        {
            string requestUrl = PathUtils.CombinePath(string.IsNullOrEmpty(host) ? TSingleton<Native>.Singleton.Host : host, msg.MsgInterfaceUrl);
            string paramUrl = string.Empty; 
            // For GET or CombineParams messages, Params move into the query string and are then
            // cleared. As a result, the form-field loop in the private SendMessage adds nothing,
            // and the send log shows no parameters.
            if (msg.Methods == HTTPMethods.Get || msg.CombineParams)
            {
                if (msg.Params != null && msg.Params.Count > 0)
                {
                    requestUrl = StringUtils.LinkText(requestUrl, "?");
                    bool first = true;
                    foreach (KeyValuePair<string, string> kv in msg.Params)
                    {
                        string key = UnityWebRequest.EscapeURL(kv.Key);
                        string value = UnityWebRequest.EscapeURL(kv.Value);
                        if (first)
                        {
                            paramUrl = StringUtils.LinkText(paramUrl, key, "=", value);
                            first = false;
                        }
                        else
                        {
                            paramUrl = StringUtils.LinkText(paramUrl, "&", key, "=", value);
                        }
                    }
                    msg.Params.Clear();
                }
            }

            // If no Params went into the query, these parameters start a new "?" list. Otherwise
            // each one is appended after "&".
            if (msg.DefaultCombinParams.Count > 0)
            {
                if (string.IsNullOrEmpty(paramUrl))
                {
                    requestUrl = StringUtils.LinkText(requestUrl, "?");
                    bool first = true;
                    foreach (KeyValuePair<string, string> kv in msg.DefaultCombinParams)
                    {
                        if (first)
                        {
                            paramUrl = StringUtils.LinkText(paramUrl, UnityWebRequest.EscapeURL(kv.Key), "=", UnityWebRequest.EscapeURL(kv.Value));
                            first = false;
                        }
                        else
                        {
                            paramUrl = StringUtils.LinkText(paramUrl, "&", UnityWebRequest.EscapeURL(kv.Key), "=", UnityWebRequest.EscapeURL(kv.Value));
                        }
                    }
                }
                else
                {
                    foreach (KeyValuePair<string, string> kv in msg.DefaultCombinParams)
                    {
                        paramUrl = StringUtils.LinkText(paramUrl, "&", UnityWebRequest.EscapeURL(kv.Key), "=", UnityWebRequest.EscapeURL(kv.Value));
                    }
                }
            }

            if (!string.IsNullOrEmpty(paramUrl))
            {
                requestUrl = StringUtils.LinkText(requestUrl, paramUrl);
            }

            return requestUrl;
        }

        /// <summary>
        /// Names of the status and message fields in the reply header. An override can match a
        /// different envelope; both OnSuccessed paths use these names.
        /// </summary>
        protected virtual void GetErrorCodeName(out string code,out string msg)
        {
            code = "status";
            msg = "msg";
        }

        protected virtual void OnSuccessed(BaseMsgPak msg, CallBackClass callback, string res)
        {
            // Cancels the one-second loading call that SendMessage scheduled on mWindowRoot, along
            // with any other tweens on that object.
            if (TSingleton<UIManager>.Singleton.mWindowRoot != null)
            {
                LeanTween.cancel(TSingleton<UIManager>.Singleton.mWindowRoot.gameObject);
            }

            // Undoes what the send step did for IsSync messages: it turns input back on and hides
            // the loader at once.
            if (msg.IsSync)
            {
                //SetEventSystemEnabled
                TSingleton<UIManager>.Singleton.SetEventSystemEnabled(this, true);
                NetLoader.HideNow();
            }
            string strCode = "status";
            string strMsg = "msg";
            GetErrorCodeName(out strCode, out strMsg);
            
            JsonData data = null;
            if (msg.IsParse && OnParse != null)
            {
                // 解析通用头
                data = JsonMapper.ToObject(res);
                // 获取通用头的字段
                if (!data.Keys.Contains(strCode) || !data.Keys.Contains(strMsg))
                {
                    LogUtils.LogError($"process msg error ! msg type is {msg.MsgType} msg is {res}");
                    //  解析失败
                    callback.failedAction?.Invoke();
                    return;
                }
                else
                {
                    // 非成功状态 
                    if (!ProcessErrorCode(StringUtils.StringToInt(data[strCode].ToString()), data[strMsg]?.ToString(), msg.RightErrorCode, callback))
                    {
                        callback.failedAction?.Invoke();
                        return;
                    }
                }
                // 成功状态 
                OnParse(data["data"], msg.IsInit);
            }
            // Deferred through a zero-delay tween. When data is still null because IsParse is
            // false or OnParse is unset, the status is checked here instead by reading only the
            // two header fields. A missing status becomes -1, which fails unless -1 is the
            // expected code.
            LeanTween.delayedCall(0, () =>
            {
                if (!string.IsNullOrEmpty(msg.MsgType))
                {
                    if (data == null)
                    {
                        Dictionary<string, string> doc = new Dictionary<string, string>() {{strCode, null}, {strMsg, null}};
                        JsonMapper.ParseCustom(res, doc);
                        if (!ProcessErrorCode(string.IsNullOrEmpty(doc[strCode]) == true ? -1 : StringUtils.StringToInt(doc[strCode]), doc[strMsg],msg.RightErrorCode, callback))
                        {
                            callback.failedAction?.Invoke();
                            return;
                        }
                    }
                    
                    // MsgType must be a type name that Type.GetType can resolve. If
                    // MsgHandler.Process returns false, neither successedAction nor failedAction
                    // is called.
                    var resMsg = JsonMapper.ToObject(res, Type.GetType(msg.MsgType));
                    if (msg.MsgHandler == null || msg.MsgHandler.Process(null, resMsg))
                    {
                        callback.successedAction?.Invoke(resMsg);
                        return;
                    }
                }
                else
                {
                    // When MsgType is empty, the raw reply string is passed to successedAction,
                    // after the header check above has passed.
                    callback.successedAction?.Invoke(res); 
                }
            });
            
        }

        /// <summary>
        /// failMsg is not forwarded. The failed callback gets no arguments.
        /// </summary>
        protected virtual void OnFailed(BaseMsgPak msg, Action failed, string failMsg)
        {
            if (TSingleton<UIManager>.Singleton.mWindowRoot != null)
            {
                LeanTween.cancel(TSingleton<UIManager>.Singleton.mWindowRoot.gameObject);
            }

            if (msg.IsSync)
            {
                //SetEventSystemEnabled
                TSingleton<UIManager>.Singleton.SetEventSystemEnabled(this, true);
                NetLoader.HideNow();
            }

            if (failed != null)
                failed();
        }

        public virtual void SendMessage(BaseMsgPak msg, CallBackClass  callback,string host)
        {
            if(msg.SetDefaultParams)
                SetDefaultParams(msg);
            SetDefaultCombinParams(msg);
            // The default parameters are already added before this check. With no network manager
            // or no callback, the request is logged and dropped without any callback.
            if (MethodManager.Singleton.GetNetWrokManager() == null || callback == null)
            {
                LogUtils.LogError("SendMessage error! type is " + msg.MsgType);
                return;
            }

            // Input is disabled right away. The loader appears only if no reply arrives within one
            // second, because OnSuccessed and OnFailed cancel the delayed call.
            if (msg.IsSync)//同步请求延迟一秒，未收到返回再显示加载动画
            {
                TSingleton<UIManager>.Singleton.SetEventSystemEnabled(this, false);
                if (TSingleton<UIManager>.Singleton.mWindowRoot != null)
                {
                    LeanTween.delayedCall(TSingleton<UIManager>.Singleton.mWindowRoot.gameObject, 1.0f, () =>
                    {
                        NetLoader.ShowNow();
                    });
                }
            }

            string url = GetUrl(msg,host);
            if (GameConfig.Singleton.ShowLogFlag) {   LogUtils.Log("url : " + LogSafeUrl(url));}
            // log data 
            if (GameConfig.Singleton.ShowLogFlag)
            {
                string logString = string.Empty;
                // The token value is left out of the parameter log.
                foreach (var kv in msg.Params)
                {
                    if (kv.Key == "token")
                        continue;
                    logString = logString + kv.Key + ":" + kv.Value + ",";
                }
                LogUtils.Log("send msg:"+logString);
            }
            SendMessage(msg.Methods, url, msg.Params, msg.BinaryParams
            , (res) =>         // 成功回调
            {
                if (GameConfig.Singleton.ShowLogFlag) {   LogUtils.Log("recv json : " + res + "    url = " + LogSafeUrl(url));}
                OnSuccessed(msg, callback, res);
            }, (msgError) =>   // 失败回调
            {
                OnFailed(msg, callback.failedAction, msgError);
            });
        }

        public virtual void SendMessageJson(BaseMsgPak msg, CallBackClass callback,string host)
        {
            if(msg.SetDefaultParams)
                SetDefaultParams(msg);
            SetDefaultCombinParams(msg);
            if (MethodManager.Singleton.GetNetWrokManager() == null || callback == null)
            {
                LogUtils.LogError("SendMessage error! type is " + msg.MsgType);
                return;
            }

            if (msg.IsSync)//同步请求延迟一秒，未收到返回再显示加载动画
            {
                TSingleton<UIManager>.Singleton.SetEventSystemEnabled(this, false);
                if (TSingleton<UIManager>.Singleton.mWindowRoot != null)
                {
                    LeanTween.delayedCall(TSingleton<UIManager>.Singleton.mWindowRoot.gameObject, 1.0f, () =>
                    {
                        NetLoader.ShowNow();
                    });
                }
            }

            string url = GetUrl(msg,host);
            if (GameConfig.Singleton.ShowLogFlag) {   LogUtils.Log("send url="+LogSafeUrl(url));}
            // bool, double, int, long, string and JsonData values keep their JSON type. Any other
            // object is serialised and parsed back so that it nests as a JSON value.
            JsonData jsoData = new JsonData();
            foreach (string key in msg.JsonParams.Keys)
            {
               object jsonParam = msg.JsonParams[key];
               if (jsonParam is bool)
               {
                   jsoData[key] = (bool) jsonParam;
                   continue;
               } 
               if (jsonParam is double)
               {
                   jsoData[key] = (double) jsonParam;
                   continue;
               }
               if (jsonParam is int)
               {
                   jsoData[key] = (int) jsonParam;
                   continue;
               }
               if (jsonParam is long)
               {
                   jsoData[key] = (long) jsonParam;
                   continue;
               }
               if (jsonParam is string)
               {
                   jsoData[key] = (string) jsonParam;
                   continue;
               }
               if (jsonParam is JsonData)
               {
                   jsoData[key] = (JsonData)jsonParam;
                   continue;
               }

               //如果到此 则为类  
               jsoData[key] = JsonMapper.ToObject(JsonMapper.ToJson(jsonParam));
            }
            string requestString = jsoData.ToJson();
            if (GameConfig.Singleton.ShowLogFlag) {   LogUtils.Log("send json msg:"+requestString);}
            SendMessage(msg.Methods, url, requestString
                , (res) =>         // 成功回调
                {
                    if (GameConfig.Singleton.ShowLogFlag)
                    {
                        LogUtils.Log("recv json : " + res + "    url = " + LogSafeUrl(url));
                    }
                    OnSuccessed(msg, callback, res);
                }, (msgError) =>   // 失败回调
                {
                    OnFailed(msg, callback.failedAction, msgError);
                });
        }

        /// <summary>
        /// Cuts the URL at the first '?', so logged URLs show no query values such as a token. For
        /// example, "h/p?token=t&amp;a=1" is logged as "h/p".
        /// </summary>
        static string LogSafeUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            int index = url.IndexOf('?');
            return index < 0 ? url : url.Substring(0, index);
        }

        /// <summary>
        /// The body is the UTF-8 bytes of the JSON string. An empty string sends no body, but the
        /// Content-Type header is still set.
        /// </summary>
        void SendMessage(HTTPMethods methods, string url, string jsonParam, Action<string> callback, Action<string> failedaction)
        {
            HTTPRequest request = NetWorkManager.CreateMessage(methods, url, callback, failedaction);
            request.SetHeader("Content-Type", "application/json");
            if(!string.IsNullOrEmpty(jsonParam))
                request.RawData = Encoding.UTF8.GetBytes(jsonParam);
            request.Send();
        }
        
        /// <summary>
        /// Each Params entry becomes a form field, and each BinaryParams entry becomes a binary
        /// part with its byte content and file name.
        /// </summary>
        void SendMessage(HTTPMethods methods, string url, Dictionary<string, string> param, Dictionary<string, KeyValuePair<byte[], string>> binaryParam, Action<string> callback, Action<string> failedaction)
        {
            HTTPRequest request = NetWorkManager.CreateMessage(methods, url, callback, failedaction);
            if (param != null)
            {
                foreach (KeyValuePair<string, string> kv in param)
                {
                    request.AddField(kv.Key, kv.Value);
                }
            }

            if (binaryParam != null)
            {
                foreach (KeyValuePair<string, KeyValuePair<byte[], string>> kv in binaryParam)
                {
                    request.AddBinaryData(kv.Key, kv.Value.Key, kv.Value.Value);
                }
            }
            request.Send();
        }
    }
}
