/*
 * Supplies environment-dependent server endpoints, the session token and device details to the
 * client framework. The active HostType comes from GameConfig's Environment, can be overridden
 * through the setter, and indexes the mHostNames table. For an unresolved type, URLs can come from
 * an api.xml file in StreamingAssets, read at most once. GetHost, GetWSHost, GetSource and
 * GetAPIVersion all read the entry for the current type, so changing the type or its ip moves
 * every endpoint together.
 */
using Client.NativePlugins;
using SolreLor;
using LitJson;
using System;
using System.Security;
using UnityEngine;
using static ReadBook.ReadBookNativeAdapter;

namespace ReadBook
{
    public class ReadBookNativeAdapter : DefaultNativeAdapter
    {
        /// <summary>
        /// Holds one environment's endpoints. GetHttp and GetWS return the raw template when ip is
        /// empty. Otherwise string.Format puts ip where {0} stands; a template without {0} comes
        /// back unchanged even when ip is set.
        /// </summary>
        public class HostName
        {
            public string http = "https://{0}/api";
            public string ws = "wss://api/";
            public string log = "";
            public string source = "u3d";
            public string apiVer = "1.0.0";
            public string ip = "";
            
            public string GetHttp()
            {
                if (string.IsNullOrEmpty(ip))
                {
                    return http;
                }
                return string.Format(http, ip);
            }
            public string GetWS()
            {
                if (string.IsNullOrEmpty(ip))
                {
                    return ws;
                }
                return string.Format(ws, ip);
            }

            public string GetLog(bool isQa)
            {
                // Passing isQa overwrites the stored log field, so that value stays in place for
                // later calls made without the flag.
                if (isQa) log = "";
                return log;
            }
        }
        bool mIsHostTypeSetted = false;
        bool mConfigSet = false;
        public override HostType CurrentHostType
        {
            get
            {
                string host = GameConfig.Singleton.Environment;
                // ONLINE in the config wins outright, compared case-insensitively, and returns
                // before mHostType, the PRE check or the XML read are touched.
                if (host.ToLower() == HostType.ONLINE.ToString().ToLower())
                {
                    return HostType.ONLINE;
                }
                
                // Once the setter has run, a PRE value in the config no longer overrides the
                // chosen type.
                if (!mIsHostTypeSetted)
                {
                    if (host.ToLower() == HostType.PRE.ToString().ToLower())
                    {
                        mHostType = HostType.PRE;
                    }
                }
                // mConfigSet is set even when the file is missing, so the XML is read at most
                // once. Its httpapi, wsapi and source url attributes replace the table entry for
                // the current type, which on this path is always UNKNOW.
                if (!mConfigSet && mHostType == HostType.UNKNOW)
                {
                    SecurityElement root = FileUtils.ReadXMLFile(PathUtils.CombinePath(PathUtils.StreamingAssetsWWWPath, "ReadBook", "Config", "api.xml"));
                    if (root != null)
                    {
                        var element = root.SearchForChildByTag("httpapi");
                        mHostNames[(int)mHostType].http = element.Attribute("url");

                        element = root.SearchForChildByTag("wsapi");
                        mHostNames[(int)mHostType].ws = element.Attribute("url");

                        element = root.SearchForChildByTag("source");
                        mHostNames[(int)mHostType].source = element.Attribute("url");
                    }
                    mConfigSet = true;
                }
                return mHostType;
            }
            set
            {
                mIsHostTypeSetted = true;
                // The config is written back only when the new value differs from the stored one.
                bool bChange = mHostType != value;
                mHostType = value;
                if(bChange)
                    GameConfig.Singleton.Environment = value.ToString();
            }
        }

        override public void OnHostIpChanged(string ip)
        {
            mHostNames[(int)CurrentHostType].ip = ip;
        }

        private HostType mHostType { get; set; } = GetDefaultHostType();
        private string mToken = string.Empty;

        private ResourceProgress mResourceProgress = new ResourceProgress();
        /// <summary>
        /// Indexed by (int)HostType, so each HostType that reaches these lookups must map to one of
        /// these seven entries in enum order.
        /// </summary>
        private HostName[] mHostNames = new HostName[] {
            new HostName(),
            new HostName(){ http = "http://{0}/app", ws="ws://{0}/ws",ip = "" },
            new HostName(){ http = "http://test.reading.example" },
            new HostName(){ ip = "qa"},
            new HostName(){ http = "http://{0}/api",ip = "" },
            new HostName(){ ip = "pre"},
            new HostName(){ http = "https://api.reading.example" },
        };



        public override string GetSource()
        {
            return mHostNames[(int)CurrentHostType].source;
        }
        public override string GetHost()
        {
            return mHostNames[(int)CurrentHostType].GetHttp();
        }
        public override string GetWSHost()
        {
            return mHostNames[(int)CurrentHostType].GetWS();
        }
        public override string GetAPIVersion()
        {
            return mHostNames[(int)CurrentHostType].apiVer;
        }
        public override string GetSystemName()
        {
            return "android";
        }

        public override string GetToken()
        {
            return mToken;
        }

        public override void SetToken(string token)
        {
            mToken = token;
        }

        public override int GetIpxTopValue()
        {
            // Fixed insets are returned only for Portrait. Every other orientation, including
            // upside-down portrait, gets 0.
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                return 76;
            }

            return 0;
        }

        public override int GetIpxBottomValue()
        {
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                return 34;
            }

            return 0;
        }

        public override bool IsOnline()
        {
            // Reads LocalEnvironment rather than Environment and matches any value that contains
            // ONLINE after upper-casing, so it can disagree with CurrentHostType.
            return GameConfig.Singleton.LocalEnvironment.ToUpper().Contains(HostType.ONLINE.ToString());
        }

        private static HostType GetDefaultHostType()
        {
            // Walks the HostType values from UNKNOW to ONLINE and compares their names
            // case-insensitively with Environment. A value matching none of them falls back to
            // ONLINE.
            for (HostType type = HostType.UNKNOW ; type <= HostType.ONLINE ; type++)
            {
                if (type.ToString().ToLower() == GameConfig.Singleton.Environment.ToLower())
                {
                    return type;
                }
            }
            return HostType.ONLINE;
        }

        public override string GetUUID()
        {
            return device.GetIdentifier();
        }

        public override void SetPhotoAllowEdting(bool allow)
        {
            mediaLibrary.SetAllowsImageEditing(allow);
        }

        public override void SeletePhoto(Action<string[]> finishAction, Action<int> failAction, bool multiselect)
        {
            mediaLibrary.SeletePhotos(finishAction, failAction, multiselect);
        }

        public override void OnPhotoCallBack(JsonData data)
        {

        }
    }
}
