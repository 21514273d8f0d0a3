using SolreLor;
using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// The waiting overlay of the pay and upload pages (prefab Common/Canvas_Waiting on the top
    /// layer). A time limit hides it by itself when the awaited answer does not come.
    /// </summary>
    public static class Canvas_Waiting
    {
        private static GameObject mWaiting;
        private static int mTimeoutId = -1;

        public static void Show(bool show, float timeoutSeconds = 0f)
        {
            if (mTimeoutId >= 0)
            {
                LeanTween.cancel(mTimeoutId);
                mTimeoutId = -1;
            }
            if (mWaiting == null)
            {
                mWaiting = TSingleton<RPrefab>.Singleton.Instantiate(PathUtils.CombinePath(RPrefab.PrefabCommonPath, "Canvas_Waiting"), TSingleton<UIManager>.Singleton.mWindowTop);
                if (mWaiting == null)
                {
                    return;
                }
            }
            mWaiting.SetActive(show);
            if (show && timeoutSeconds > 0f)
            {
                mTimeoutId = LeanTween.delayedCall(timeoutSeconds, () =>
                {
                    mTimeoutId = -1;
                    if (mWaiting != null)
                    {
                        mWaiting.SetActive(false);
                    }
                }).id;
            }
        }
    }
}
