// Stands in for UnityEngine.Android's Permission: no device, so a permission is granted unless the setting
// PERMISSION_<LAST PART OF ITS NAME> (e.g. PERMISSION_CAMERA) says "denied"; a request shows no dialog.
using UnityEngine.StandIn;

namespace UnityEngine.Android
{
    public static class Permission
    {
        public static bool HasUserAuthorizedPermission(string permission)
        {
            string key = "PERMISSION_" + permission.Substring(permission.LastIndexOf('.') + 1).ToUpperInvariant();
            return Settings.Get(key, "granted") != "denied";
        }

        public static void RequestUserPermission(string permission)
        {
        }
    }
}
