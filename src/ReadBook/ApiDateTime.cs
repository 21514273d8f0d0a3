using System;
using SolreLor;

namespace ReadBook
{
    /// <summary>
    /// The date and time by the server's clock once a server time is known, else by the device.
    /// </summary>
    public static class ApiDateTime
    {
        public static DateTime Now
        {
            get
            {
                long serverTime = TSingleton<SystemTime>.Singleton.ServerTime;
                return serverTime > 0 ? SystemTime.ConvertUTCDatetime(serverTime) : DateTime.Now;
            }
        }
    }
}
