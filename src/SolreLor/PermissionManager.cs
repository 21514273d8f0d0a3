/*
 * Requests Android runtime permissions and reports the result through callbacks. An already
 * granted permission calls back at once. Otherwise its callbacks are held in permissReqDic and the
 * system request is sent on the next LeanTween tick. OnVisableChanged must be called when the app
 * regains focus; it then settles every pending request by checking the current grant state.
 */
using System.Collections.Generic;
using UnityEngine.Android;

namespace SolreLor
{
    public class PermissionManager : TSingleton<PermissionManager>
    {
        public void ReqPermiss(string permiss, System.Action allowed, System.Action denied)
        {
            if (Permission.HasUserAuthorizedPermission(permiss))
            {
                allowed?.Invoke();
            }
            else
            {
                CallBack cb = new CallBack();
                cb.allowedAction = allowed;
                cb.deniedAction = denied;
                // Only one pending request per permission: asking again before OnVisableChanged
                // settles it makes Dictionary.Add throw.
                this.permissReqDic.Add(permiss, cb);
                // A zero-delay LeanTween call runs the request through LeanTween's update rather
                // than inside this call.
                LeanTween.delayedCall(0, () =>
                {
                    Permission.RequestUserPermission(permiss);
                });
            }
        }

        private Dictionary<string, CallBack> permissReqDic = new Dictionary<string, CallBack>();
        public bool HasAuth(string auth)
        {
            return Permission.HasUserAuthorizedPermission(auth);
        }
    
        class CallBack
        {
            public System.Action allowedAction;
            public System.Action deniedAction;
        }

        /// <summary>
        /// Loss of focus is ignored. On regaining focus every pending request is answered, granted
        /// or denied by the current state, and then forgotten.
        /// </summary>
        public void OnVisableChanged(bool bFocus)
        {
            if(!bFocus)
            {
                return;
            }
            // Keys are copied first, because the dictionary cannot be modified while it is being
            // enumerated.
            List<string> removeKeys = new List<string>();
                
            foreach (var kvp in this.permissReqDic)
            {
                removeKeys.Add(kvp.Key);
            }
            foreach (var key in removeKeys)
            {
                if (this.permissReqDic.TryGetValue(key, out var cb))
                {
                    if (Permission.HasUserAuthorizedPermission(key))
                    {
                        cb?.allowedAction?.Invoke();
                    }
                    else
                    {
                        cb?.deniedAction?.Invoke();
                    }
                }
                this.permissReqDic.Remove(key);
            }
            removeKeys.Clear();
        }
    }
}
