/*
 * Renders a string into a Texture2D by laying it out in a UI Text on one shared prefab instance,
 * waiting for the frame to finish drawing and copying screen pixels into a new texture. Only one
 * render runs at a time: Create queues further requests through a coroutine that polls every frame
 * until the current one clears mIsWorking. The callback receives the texture and a path in the
 * temp folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolreLor;

namespace ReadBook
{
    public class TextToTexture : WObject
    {
        const string PREFAB_NAME = "TextToTexture";
        const string SAVE_FILE_NAME = "temp_text_to_texture.png";

        /// <summary>
        /// Shared instance, created lazily by CreateTarget and reused; its mIsWorking flag
        /// serializes renders.
        /// </summary>
        static TextToTexture mCurrent;

        Text mText;
        Image mImage;
        bool mIsWorking;
        Action<string, Texture2D> onCreateFinish;

        public static void Create(int fontSize, string target, Action<string, Texture2D> finishCallback = null)
        {
            if (mCurrent != null && mCurrent.mIsWorking)
            {
                MethodManager.Singleton.DoCoroutine(WaitAndCreate(fontSize, target, finishCallback));
                return;
            }
            CreateTarget();
            mCurrent.CreateTextTexture(fontSize, target, finishCallback);
        }
        /// <summary>
        /// If several waiters resume in the same frame, the first Create sets mIsWorking
        /// synchronously, so the others queue again.
        /// </summary>
        static IEnumerator WaitAndCreate(int fontSize, string target, Action<string, Texture2D> finishCallback)
        {
            while (mCurrent != null && mCurrent.mIsWorking)
            {
                yield return null;
            }
            Create(fontSize, target, finishCallback);
        }
        static void CreateTarget()
        {
            if (mCurrent == null)
            {
                var path = PathUtils.CombinePath(RPrefab.PrefabUIPath, PREFAB_NAME);
                LogUtils.LogError("CreateTarget 1 + " + WindowRoot.Singleton.transform.name);
                var target = TSingleton<RPrefab>.Singleton.Instantiate(path, WindowRoot.Singleton.transform, false);
                target.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
                LogUtils.LogError("CreateTarget 2 " + target.name);
                mCurrent = TextToTexture.Create<TextToTexture>(target);
                LogUtils.LogError("CreateTarget 3");
            }
            else if (mCurrent.mIsWorking)
            {
                LogUtils.LogError("the class is working");
            }
            else
            {
                // An idle existing instance is moved to the last sibling so it draws above other
                // windows.
                mCurrent.transform.SetAsLastSibling();
            }
        }
        protected override void InitUI()
        {
            base.InitUI();

            mText = transform.GetComponentInChildren<Text>();
            mImage = transform.GetComponentInChildren<Image>();
        }
        /// <summary>
        /// Unity's overloaded null test makes mCurrent read as null once destroyed, so the next
        /// CreateTarget instantiates the prefab again.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mCurrent != null)
            {
                Destroy(mCurrent.gameObject);
            }
        }
        void CreateTextTexture(int fontSize, string target, Action<string, Texture2D> finishCallback)
        {
            mIsWorking = true;
            this.onCreateFinish = finishCallback;
            mCurrent.gameObject.SetActive(true);

            var factor = ResolutionUtils.scaleFactor;

            // Dividing by the canvas scale makes the on-screen glyphs fontSize pixels tall: factor
            // 2 and fontSize 40 give 20.
            mText.fontSize = (int)(fontSize / factor);
            mText.text = target;

            MethodManager.Singleton.DoCoroutine(SyncSaveTextTexture());
        }
        IEnumerator SyncSaveTextTexture()
        {
            // Waiting for end of frame lets the text be laid out and drawn before ReadPixels reads
            // the frame buffer.
            yield return new WaitForEndOfFrame();

            var factor = ResolutionUtils.scaleFactor;
            LogUtils.Log("factor  = " + factor + " " + mText.preferredWidth + "   " + mText.preferredHeight);

            int width = (int)(mText.preferredWidth * factor);
            LogUtils.Log("factor width = " + width);
            int height = (int)(mText.preferredHeight * factor);
            // Width is replaced by the Text rect width scaled to pixels, e.g. rect 500 at factor 2
            // gives 1000; height stays from preferredHeight.
            width = (int)(mText.transform.GetComponent<RectTransform>().rect.width * factor);
            LogUtils.Log("rect height = " + height);
            LogUtils.Log("rect width = " + width);

            Texture2D t = new Texture2D(width, height, TextureFormat.ARGB32, false);
            // Copies the width by height block at the lower-left corner of the current render
            // target.
            t.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            t.Apply();

            var path = PathUtils.CombinePath(PathUtils.TempPath, SAVE_FILE_NAME);

            mCurrent.gameObject.SetActive(false);

            // The callback fires once and is cleared; mIsWorking resets only afterwards, so queued
            // requests wait until here.
            if (onCreateFinish != null)
            {
                onCreateFinish(path, t);
                onCreateFinish = null;
            }
            mIsWorking = false;
            yield break;
        }
        /// <summary>
        /// Resamples bilinearly into a texture scaled by scale and makes transparent every pixel
        /// whose color equals the pixel at (1,1). With scale 0.5, source columns 4 and 5 both land
        /// on column 2, the later one winning.
        /// </summary>
        Texture2D PsTexture(Texture2D source, float scale = 1.0f, Color filterColor = default(Color))
        {
            Texture2D result = new Texture2D((int)(source.width * scale), (int)(source.height * scale), source.format, false);
            for (int i = 0; i < source.height; i++)
            {
                for (int j = 0; j < source.width; j++)
                {
                    Color color = source.GetPixelBilinear((float)j / (float)source.width, (float)i / (float)source.height);
                    if (source.GetPixel(1, 1) == color)
                    {
                        color.a = 0;
                    }
                    result.SetPixel((int)(j * scale), (int)(i * scale), color);
                }
            }
            result.Apply();
            return result;
        }
    }
}
