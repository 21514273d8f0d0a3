/*
 * Routes native-platform queries and requests through a swappable INativeAdapter. Native is the
 * shared facade, and each of its members forwards to the current adapter. DefaultNativeAdapter
 * supplies fixed fallback answers and no-op actions when no platform adapter is set. ClientApp
 * sets the adapter from the client entry in Start; a null there leaves Native to build the default
 * on first use.
 */
using System;
using SolreLor;
using LitJson;

namespace SolreLor
{
    public class DefaultNativeAdapter : INativeAdapter
    {
        /// <summary>
        /// Cache for GetMethodName; an empty value means the name has not been fetched yet.
        /// </summary>
        private string mMethodName = string.Empty;

        /// <summary>
        /// A plain auto-property that starts at the enum's default value.
        /// </summary>
        public virtual HostType CurrentHostType { get; set; }

        public string GetMethodName()
        {
            // The name is fetched from MethodManager once and reused. If MethodManager returns
            // null or empty, the lookup is tried again on the next call.
            if (string.IsNullOrEmpty(mMethodName))
            {
                mMethodName = MethodManager.Singleton.GetMethodName();
            }

            return mMethodName;
        }

        public bool IsIpx()
        {
            return false;
        }

        public virtual string GetSource()
        {
            return "Unity";
        }

        public virtual string GetToken()
        {
            return string.Empty;
        }

        public virtual string GetUUID()
        {
            return string.Empty;
        }

        public virtual string GetHost()
        {
            return String.Empty;
        }

        public virtual string GetWSHost()
        {
            return String.Empty;
        }

        /// <summary>
        /// Unlike the other defaults, this asks the device plugin rather than returning a constant.
        /// </summary>
        public virtual string GetProxy()
        {
            return Client.NativePlugins.device.GetURLConnection();
        }

        public virtual void OnUnityInitComplete()
        {

        }

        public virtual void OnUnityInitFailed()
        {

        }

        public virtual void OpenHybird(string hybirdUrl)
        {
            
        }

        public virtual void OpenNativeWeb(string url)
        {

        }

        /// <summary>
        /// Inset defaults: top is 76 and bottom is 34 in any orientation, while left and right
        /// return 76 only in the matching landscape orientation and 0 otherwise, so portrait gives
        /// 0 on both sides.
        /// </summary>
        public virtual int GetIpxTopValue()
        {
            return 76;
        }

        public virtual int GetIpxBottomValue()
        {
            return 34;
        }

        public virtual int GetIpxLeftValue()
        {
            // Screen.orientation is read on each call, so the value follows rotation.
            if (UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.LandscapeLeft)
            {
                return 76;
            }
            return 0;
        }

        public virtual int GetIpxRightValue()
        {
            if (UnityEngine.Screen.orientation == UnityEngine.ScreenOrientation.LandscapeRight)
            {
                return 76;
            }
            return 0;
        }

        public virtual void SetToken(string token)
        {
        
        }

        public virtual string GetSystemName()
        {
            return "unity";
        }

        public virtual string GetAPIVersion()
        {
            return "";
        }

        public virtual void OnHostIpChanged(string ip)
        {
            
        }

        public virtual bool IsOnline()
        {
            return true;
        }

        public virtual void SetPhotoAllowEdting(bool allow)
        {
            
        }

        public virtual void SeletePhoto(Action<string[]> finishAction, Action<int> failAction, bool multiselect)
        {

        }

        public virtual void OnPhotoCallBack(JsonData data)
        {

        }
    }

    public class Native : TSingleton<Native>
    {
        /// <summary>
        /// Null until SetAdapter is called or Adapter is first read; SetAdapter(null) makes the
        /// next read build a fresh default adapter.
        /// </summary>
        private INativeAdapter mAdapter;

        protected INativeAdapter Adapter
        {
            get
            {
                // The default is created lazily and kept, so its state, such as CurrentHostType
                // and the cached method name, persists until SetAdapter replaces it.
                if (mAdapter == null)
                {
                    mAdapter = new DefaultNativeAdapter();
                }
                return mAdapter;
            }
        }

        /// <summary>
        /// ClientApp calls this once in Start. Null is accepted and restores the default on the
        /// next access.
        /// </summary>
        public void SetAdapter(INativeAdapter adapter)
        {
            mAdapter = adapter;
        }

        public string MethodName
        {
            get
            {
                return Adapter.GetMethodName();
            }

        }

        public bool IsIpx
        {
            get
            {
                return Adapter.IsIpx();
            }

        }

        public int IpxTopValue
        {
            get
            {
                return Adapter.GetIpxTopValue();
            }

        }

        public int IpxBottomValue
        {
            get
            {
                return Adapter.GetIpxBottomValue();
            }

        }

        public int IpxLeftValue
        {
            get
            {
                return Adapter.GetIpxLeftValue();
            }

        }

        public int IpxRightValue
        {
            get
            {
                return Adapter.GetIpxRightValue();
            }

        }

        public string Source
        {
            get
            {
                return Adapter.GetSource();
            }
        }
        
        public string Token
        {
            get
            {
                return Adapter.GetToken();
            }
        }
        
        public string UUID
        {
            get
            {
                return Adapter.GetUUID();
            }
        }

        public string Host
        {
            get
            {
                return Adapter.GetHost();
            }
        }

        public HostType CurrentHostType
        {
            get
            {
                return Adapter.CurrentHostType;
            }
            // The value is stored on the adapter, not on Native, so it is lost when the adapter is
            // replaced.
            set
            {
                Adapter.CurrentHostType = value;
            }
        }

        public string WSHost
        {
            get
            {
                return Adapter.GetWSHost();
            }
        }

        public string Proxy
        {
            get
            {
                return Adapter.GetProxy();
            }
        }

        public string APIVersion
        {
            get
            {
                return Adapter.GetAPIVersion();
            }
        }

        public void OnUnityInitComplete()
        {
            Adapter.OnUnityInitComplete();
        }

        public void OnUnityInitFailed()
        {
            Adapter.OnUnityInitFailed();
        }

        public void OpenHybird(string hybirdUrl)
        {
            Adapter.OpenHybird(hybirdUrl);
        }

        public void OpenNativeWeb(string url)
        {
            Adapter.OpenNativeWeb(url);
        }

        public string GetSystemName()
        {
            return Adapter.GetSystemName();
        }

        public void SetToken(string token)
        {
            Adapter.SetToken(token);
        }

        public void OnHostIpChanged(string ip)
        {
            Adapter.OnHostIpChanged(ip);
        }

        public bool IsOnline()
        {
            return Adapter.IsOnline();
        }

        public void SetPhotoAllowEdting(bool allow)
        {
            Adapter.SetPhotoAllowEdting(allow);
        }

        /// <summary>
        /// multiselect defaults to true here. The default adapter ignores the request and calls
        /// neither callback.
        /// </summary>
        public void SeletePhoto(Action<string[]> finishAction, Action<int> failAction, bool multiselect = true)
        {
            Adapter.SeletePhoto(finishAction, failAction, multiselect);
        }

        
        public void OnPhotoCallBack(JsonData data)
        {
            Adapter.OnPhotoCallBack(data);
        }
    }
}
