/*
 * Plain holder that pairs status and msg strings with a nested data object.
 */
using UnityEngine;

namespace MessageData
{
    public class ReqMainBanner
    {
        public string status;
        public string msg;
        public ReqMainBannerJsonTypes.Data data;
    }
}
