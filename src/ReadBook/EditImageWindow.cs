/*
 * Lets the user pan and zoom a texture handed in through ShowParam and cut a square from it.
 * AfterShow resets the content and fits the texture with OnPickImageEnd; Update and OnZoom set the
 * zoom through OnSetScaleImage and OnScaleImage, which resize the image and the scroll content
 * together. OnConfirmClick turns the content offset and mCurScale back into texture pixels, copies
 * a square region into a new RGB24 texture, caps its side at mStandardSize.x, closes the window
 * and hands the result to the caller's onComplete.
 */
using SolreLor;
using Lean.Touch;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    public class EditImageWindow : WWindow, IUpdateInterface
    {
        private UIButtonExtension mBtnConfirm;
        private UIButtonExtension mBtnBack;

        private ScrollRect scrollRect;

        private RawImage headImage;
        private float mCurScale;
        private readonly float minScale = 1;
        private readonly float maxScale = 2;

        private readonly Vector2 mStandardSize = new Vector2(512, 512);
        private Vector2 mInitSize;

        /// <summary>
        /// Show parameter: the texture to crop and the callback that receives the cropped texture.
        /// </summary>
        public class ShowParam
        {
            public Texture2D texture;
            public Action<Texture2D> onComplete;
        }

        private ShowParam mShowParam;

        protected override void InitUI()
        {
            base.InitUI();
            mBtnConfirm = GetComponent<UIButtonExtension>("TopMenu/confirmButton");
            mBtnBack = GetComponent<UIButtonExtension>("TopMenu/backButton");
            scrollRect = GetComponent<ScrollRect>("Scroll View");
            headImage = GetComponent<RawImage>("Scroll View/Content/RawImage");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mBtnConfirm, new UnityAction(OnConfirmClick), AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mBtnBack, new UnityAction(ToBack), AUDIO_TYPE.COMMON_CLICK);
        }

        protected override void InitValue()
        {
            // Takes the image's current size as the 1x base; OnPickImageEnd calls this again after
            // it has sized the image.
            Vector2 sizeDelta = new Vector2(headImage.rectTransform.sizeDelta.x, headImage.rectTransform.sizeDelta.y);
            mInitSize = sizeDelta;
        }

        public void Update()
        {
            List<LeanFinger> fingers = LeanTouch.GetFingers(false, false, 2);
            // Here scrolling is turned back on only when GetFingers returns null; any list it
            // returns turns scrolling off and runs the pinch step.
            if (fingers == null)
            {
                if (!scrollRect.enabled)
                {
                    scrollRect.enabled = true;
                }
                return;
            }
            else
            {
                if (scrollRect.enabled)
                {
                    scrollRect.enabled = false;
                }
            }

            // The excess of the per-frame pinch ratio over 1 is added to the zoom, which
            // OnSetScaleImage then clamps to 1..2.
            float scale = LeanGesture.GetPinchRatio(0.1f);
            mCurScale += scale - 1;
            OnSetScaleImage(mCurScale);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            ResetContent();
            if (mParam != null && mParam is ShowParam)
            {
                mShowParam = (ShowParam)mParam;
                OnPickImageEnd(mShowParam.texture);
                // With mParam cleared, a later AfterShow without a new parameter leaves the
                // previous image in place.
                mParam = null;
            }
        }

        public void OnConfirmClick()
        {
            Texture2D texture = headImage.texture as Texture2D;
            //图片的实际尺寸
            int realMapWidth = texture.width;
            int realMapHeight = texture.height;

            //经过缩放后图片的坐标
            Vector2 anchoredPosition = scrollRect.content.anchoredPosition;
            // Offsets are clamped to zero on the positive-x and negative-y sides, leaving how far
            // the view has moved right and down into the image, in UI units.
            Vector2 pos = new Vector2(anchoredPosition.x > 0 ? 0 : -anchoredPosition.x, anchoredPosition.y < 0 ? 0 : anchoredPosition.y);

            //实际裁剪的起始坐标
            int realClipPosX = (int)(realMapWidth / mInitSize.x * pos.x / mCurScale);
            int realClipPosY = (int)(realMapHeight / mInitSize.y * pos.y / mCurScale);

            //实际裁剪尺寸
            int width = 0;
            Color[] color = null;
            // The square's side is the shorter texture side divided by the zoom: 768 at 1.5 gives
            // 512. GetPixels counts rows from the bottom, so the y start is flipped: 768 - 512 -
            // 50 = 206.
            if (realMapWidth > realMapHeight)
            {
                width = (int)(realMapHeight / mCurScale);
                color = texture.GetPixels(realClipPosX, realMapHeight - width - realClipPosY, width, width);
            }
            else
            {
                width = (int)(realMapWidth / mCurScale);
                color = texture.GetPixels(realClipPosX, realMapHeight - width - realClipPosY, width, width);
            }

            // The crop is copied into a new texture without mipmaps, and Apply uploads the pixels
            // before the texture is used.
            Texture2D retImage = new Texture2D(width, width, TextureFormat.RGB24, false);
            retImage.SetPixels(color);
            retImage.Apply();

            retImage = ScaleTexture(retImage);
            headImage.texture = retImage;

            // ToBack runs before onComplete; the null-conditional calls skip the callback when no
            // ShowParam was given.
            ToBack();
            mShowParam?.onComplete?.Invoke(retImage);
        }

        public Texture2D ScaleTexture(Texture2D texture)
        {
            int width = texture.width;
            // Only a side larger than mStandardSize.x (512) is resized, to 512x512 through
            // TextureScale.Bilinear; the same texture object is returned either way.
            if (width > mStandardSize.x)
            {
                width = (int)mStandardSize.x;
                TextureScale.Bilinear(texture, width, width);
            }
            return texture;
        }

        public void OnZoom(float value)
        {
            OnSetScaleImage(minScale + (maxScale - minScale) * value);
        }

        public void OnPickImageEnd(Texture2D texture)
        {
            if (texture != null)
            {
                float width = texture.width;
                float height = texture.height;
                // The shorter side is set to 512 and the other is scaled to keep the ratio, so the
                // image covers at least a 512 square: 1024x768 gives about 682.7x512, and 600x900
                // gives 512x768.
                if (width > height)
                {
                    height = mStandardSize.y;
                    width = texture.width * 1f / texture.height * height;
                }
                else
                {
                    width = mStandardSize.x;
                    height = texture.height * 1f / texture.width * width;
                }

                mInitSize = new Vector2(width, height);

                headImage.texture = texture;
                // ResetContent left the image at 512x512, so OnScaleImage shifts the content by
                // half the difference; for 682.7x512 that is (-85.3, 0). InitValue then reads the
                // new size back into mInitSize.
                OnScaleImage(mInitSize);

                InitValue();
            }
        }

        private void OnSetScaleImage(float scale)
        {
            mCurScale = scale;
            if (mCurScale < minScale)
            {
                mCurScale = minScale;
            }

            if (mCurScale > maxScale)
            {
                mCurScale = maxScale;
            }

            Vector2 sizeDelta = new Vector2(mInitSize.x * mCurScale, mInitSize.y * mCurScale);
            OnScaleImage(sizeDelta);
        }

        private void OnScaleImage(Vector2 sizeDelta)
        {
            // The content moves by half the size change; growing by (100,100) shifts
            // anchoredPosition by (-50,+50).
            Vector2 add = sizeDelta - headImage.rectTransform.sizeDelta;
            headImage.rectTransform.sizeDelta = sizeDelta;
            scrollRect.content.sizeDelta = headImage.rectTransform.sizeDelta;
            scrollRect.content.anchoredPosition += new Vector2(-add.x * 0.5f, add.y * 0.5f);
        }

        private void ResetContent()
        {
            mCurScale = 1.0f;
            headImage.rectTransform.sizeDelta = mStandardSize;
            scrollRect.content.sizeDelta = headImage.rectTransform.sizeDelta;
            scrollRect.content.anchoredPosition = Vector3.zero;
        }

        public override bool OnEscPress()
        {
            return false;
        }
    }
}
