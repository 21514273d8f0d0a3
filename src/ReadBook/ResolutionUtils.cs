/*
 * Mirrors the window root's canvas scaler settings (reference resolution and width/height match
 * weight) and turns them into ratios between screen pixels and reference units; scaleFactor
 * repeats the scale-with-screen-size formula so code outside the canvas can convert sizes the same
 * way.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public static class ResolutionUtils
    {
        public static float ReferenceWidth
        {
            get
            {
                return WindowRoot.Singleton.CanvasScaler.referenceResolution.x;
            }
        }
        public static float ReferenceHeight
        {
            get
            {
                return WindowRoot.Singleton.CanvasScaler.referenceResolution.y;
            }
        }
        public static float matchWidthOrHeight
        {
            get
            {
                return WindowRoot.Singleton.CanvasScaler.matchWidthOrHeight;
            }
        }
        public static float ScalerResolutionX
        {
            get
            {
                // Reference width over screen width, weighted by the match value: reference 1080,
                // screen 2160, match 0.5 gives 0.25.
                return ReferenceWidth / Screen.width * matchWidthOrHeight;
            }
        }
        public static float ScalerResolutionY
        {
            get
            {
                return ReferenceHeight / Screen.height * matchWidthOrHeight;
            }
        }

        const float kLogBase = 2;
        public static float scaleFactor
        {
            get
            {
                // Log-space blend: reference 1080x1920, screen 2160x1920, match 0 gives logs 1 and
                // 0, lerp result 1, factor 2.
                float logWidth = Mathf.Log(Screen.width / ReferenceWidth, kLogBase);
                float logHeight = Mathf.Log(Screen.height / ReferenceHeight, kLogBase);
                float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight);
                return Mathf.Pow(kLogBase, logWeightedAverage);
            }
        }
    }
}
