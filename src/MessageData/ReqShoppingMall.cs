/*
 * Plain response holder: haoshi, status and msg strings plus a nested data object.
 */
using UnityEngine;
namespace MessageData
{
    public class ReqShoppingMall
    {
        public string haoshi;
        public string status;
        public string msg;
        public ReqShoppingMallJsonTypes.Data data;
    }
}
