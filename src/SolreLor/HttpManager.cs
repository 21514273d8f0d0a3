/*
 * Singleton front end for HTTP messages. It forwards each BaseMsgPak to an INetWorkAdapter,
 * creating a DefaultNetWorkAdapter on first use or when SetAdapter receives null. The parse and
 * toast callback properties read and write the current adapter's OnParse and OnToast. After
 * SetAdapter, callbacks set earlier through these properties stay on the old adapter unless they
 * are set again. The constructor applies Native's proxy and 30-second BestHTTP timeouts, but only
 * when the network manager exists.
 */
using System;
using BestHTTP;
using LitJson;
using UnityEngine;

namespace SolreLor
{
    public class HttpManager : TSingleton<HttpManager>
    {
        string mStrIp = string.Empty;
        public string IpAddr
        {
            get
            {
                // An empty result is not kept, so when no IPv4 address is found, the next read
                // scans the interfaces again.
                if (string.IsNullOrEmpty(mStrIp))
                    mStrIp = GetIP(Addressfam.IPv4);
                return mStrIp;
            }
        }
        public HttpManager()
        {
            var manager = MethodManager.Singleton.GetNetWrokManager();
            // Without a network manager, the proxy and timeouts are left unchanged for the rest of
            // this singleton's life.
            if (manager == null)
                return ;
            manager.SetProxy(TSingleton<Native>.Singleton.Proxy);
            BestHTTP.HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(30) ;
            BestHTTP.HTTPManager.RequestTimeout = TimeSpan.FromSeconds(30) ;
        }
        public Action<JsonData,bool> parseCallback
        {
            get { return adapter.OnParse; }
            set
            {
                adapter.OnParse = value;
            }
        }

        public Action<string> toastCallback
        {
            get { return adapter.OnToast; }
            set
            {
                adapter.OnToast = value;
            }
        }
        
        private INetWorkAdapter mAdapter;

        INetWorkAdapter adapter
        {
            get
            {
                if (mAdapter == null)
                {
                    mAdapter = new DefaultNetWorkAdapter();
                }
                return mAdapter;
            }
        }

        public void SetAdapter(INetWorkAdapter adapter)
        {
            if (adapter == null)
            {
                mAdapter = new DefaultNetWorkAdapter();
                return;
            }

            mAdapter = adapter;
        }

        public void SendMessage(BaseMsgPak msg, CallBackClass callback,string host)
        {
            adapter.SendMessage(msg,callback,host);
        }

        public void SendMessageJson(BaseMsgPak msg, CallBackClass callback,string host)
        {
            adapter.SendMessageJson(msg,callback,host);
        }

        /// <summary>
        /// Returns true only for absolute http or https URLs. Relative or malformed strings make
        /// the Uri constructor throw, and the method then returns false.
        /// </summary>
        public bool IsValidURL(string url)
        {

            try
            {
                Uri uri = new Uri(url);
                return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Scans every unicast address on every interface and keeps the last one of the requested
        /// family in enumeration order. It returns an empty string when none match, and null for
        /// IPv6 when the OS lacks IPv6 support.
        /// </summary>
        public static string GetIP(Addressfam Addfam = Addressfam.IPv4)
        {
            if (Addfam == Addressfam.IPv6 && !System.Net.Sockets.Socket.OSSupportsIPv6)
            {
                return null;
            }
            string output = "";
            foreach (System.Net.NetworkInformation.NetworkInterface item in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()) 
            {
                System.Net.NetworkInformation.IPInterfaceProperties adapterProperties = item.GetIPProperties();
                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
                {
                    if (Addfam == Addressfam.IPv4)
                    {
                        if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            output = ip.Address.ToString();
                        }
                    }
                    else if (Addfam == Addressfam.IPv6)
                    {
                        if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                        {
                            output = ip.Address.ToString();
                        }
                    } 
                }
            }
            return output;
        }
    }
}
