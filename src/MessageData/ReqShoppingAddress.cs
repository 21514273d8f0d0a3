/*
 * Plain response holder: haoshi, status and msg strings plus a nested data object.
 */
using UnityEngine;

namespace MessageData
{
    public class ReqShoppingAddress
    {
        public string haoshi;
        public string status;
        public string msg;
        public ReqShoppingAddressJsonTypes.Data data;
    }
}
