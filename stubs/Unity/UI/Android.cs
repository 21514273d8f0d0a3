// Stands in for UnityEngine.Android's Permission: no device, so a permission is granted unless the setting
// PERMISSION_<LAST PART OF ITS NAME> (e.g. PERMISSION_CAMERA) says "denied"; a request shows no dialog, and
// its callbacks answer at once from that setting.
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

        public static void RequestUserPermission(string permission, PermissionCallbacks callbacks)
        {
            callbacks.Answer(permission, HasUserAuthorizedPermission(permission));
        }
    }

    public class PermissionCallbacks
    {
        public event System.Action<string> PermissionGranted;
        public event System.Action<string> PermissionDenied;

        internal void Answer(string permission, bool granted)
        {
            (granted ? PermissionGranted : PermissionDenied)?.Invoke(permission);
        }
    }
}
