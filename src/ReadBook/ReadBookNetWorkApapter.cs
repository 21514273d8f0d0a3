/*
 * Adapts the shared network layer to this app. It stamps every request with session and device
 * fields, treats high server codes as account errors, and logs failures. CODE_RIGHT, set as the
 * default right code in SetDefaultParams, is the same value that ProcessErrorCode exempts.
 */
using SolreLor;
using LitJson;
using System;
using UnityEngine;

namespace ReadBook
{
    public class ReadBookNetWorkApapter : DefaultNetWorkAdapter
    {
        private const int CODE_RIGHT = 99999;

        protected override bool ProcessErrorCode(int errorCode, string errorMesage, int rightCode, CallBackClass callback)
        {
            bool processed = true;
            if (errorCode > 10000 && errorCode != CODE_RIGHT)
            {   //玩家账号异常，强制下线处理
                TSingleton<ServerCode>.Singleton.ShowCode(errorCode);
                processed = false;
            }
            // The base handler always runs, because it comes first in this expression; a code over
            // 10000 other than CODE_RIGHT then forces false. E.g. 10001 shows its server code and
            // returns false, while 10000 and 99999 follow the base result alone.
            return base.ProcessErrorCode(errorCode, errorMesage, rightCode, callback) && processed;
        }

        protected override void SetDefaultParams(BaseMsgPak msg)
        {
            msg.AddParams("system", Native.Singleton.GetSystemName());
            if (!string.IsNullOrEmpty(Native.Singleton.Token))
            {
                msg.AddParams("token", Native.Singleton.Token);
            }
            if (!string.IsNullOrEmpty(Native.Singleton.Source))
            {
                msg.AddParams("platform", Native.Singleton.Source);
            }
            if (!string.IsNullOrEmpty(Native.Singleton.UUID))
            {
                msg.AddParams("sid", Native.Singleton.UUID);
            }
            if (!string.IsNullOrEmpty(SystemInfo.deviceModel))
            {
                msg.AddParams("device", SystemInfo.deviceModel);
            }
            // Only messages still holding -1 get CODE_RIGHT, so a code the caller has already set
            // is kept.
            if (msg.RightErrorCode == -1)
            {
                msg.SetRightCode(CODE_RIGHT);
            }

            // stuid is sent on every request, as 0 when no last user id is stored.
            if (string.IsNullOrEmpty(SystemPrefs.Current().lastUserId))
                msg.AddParams("stuid", "0");
            else
                msg.AddParams("stuid", SystemPrefs.Current().lastUserId);
            msg.AddParams("inreview", Global.IOSReview.ToString());
        }

        protected override void SetDefaultCombinParams(BaseMsgPak msg)
        {
            if (!string.IsNullOrEmpty(Native.Singleton.APIVersion))
            {
                msg.AddCombinParams("version", Native.Singleton.APIVersion);
            }
            if (!string.IsNullOrEmpty(GameConfig.Singleton.LocalVersion))
            {
                msg.AddCombinParams("appVersion", GameConfig.Singleton.LocalVersion);
            }
        }

        protected override void OnFailed(BaseMsgPak msg,Action failed, string failMsg)
        {
            base.OnFailed(msg, failed, failMsg);

            LocalLogManager.LogNetworkFail(msg.MsgType, failMsg);
            // Every failure is logged locally after the base handling, but only synchronous
            // messages show a toast.
            if (msg.IsSync)
            {
                Toast.ShowWith(TEXT_TYPE.NETWORK_ERROR);
            }

        }
    }
}
