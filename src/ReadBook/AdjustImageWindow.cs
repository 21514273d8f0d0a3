/*
 * Shows one image, loaded from the string given as the show parameter, in a scroll view where it
 * can be dragged and zoomed between 1x and 2x by pinch or by OnZoom. AfterShow resets the content,
 * starts the load and sizes the image through OnPickImageEnd. Update and OnZoom both go through
 * OnSetScaleImage, which clamps mCurScale and passes the new size to OnScaleImage. mInitSize, the
 * fitted 1x size, is the base every zoom multiplies, so it must be set before zooming gives the
 * right size. Tapping the image or the top Back button closes the window.
 */
using SolreLor;
using Lean.Touch;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    public class AdjustImageWindow : WWindow, IUpdateInterface
    {
        /// <summary>
        /// Button on the image itself; it is wired to ToBack, so tapping the picture closes the
        /// window.
        /// </summary>
        private UIButtonExtension mBtnBack;
        private UIButtonExtension mBack;

        private ScrollRect scrollRect;

        private RawImage headImage;
        /// <summary>
        /// Current zoom factor; OnSetScaleImage keeps it within minScale..maxScale and ResetContent
        /// puts it back to 1.
        /// </summary>
        private float mCurScale;
        private readonly float minScale = 1;
        private readonly float maxScale = 2;

        /// <summary>
        /// Box the image is fitted into; InitValue replaces the 512x512 default with the window's
        /// rect size.
        /// </summary>
        private Vector2 mStandardSize = new Vector2(512, 512);
        private Vector2 mInitSize;
        /// <summary>
        /// Pending delayed call that shows the loading indicator, kept so it can be cancelled when
        /// the load ends or the window closes.
        /// </summary>
        private LTDescr mNetLoaderDelay;

        private string mShowParam;

        protected override void InitUI()
        {
            base.InitUI();
            mBtnBack = GetComponent<UIButtonExtension>("Scroll View/Content/RawImage");
            scrollRect = GetComponent<ScrollRect>("Scroll View");
            headImage = GetComponent<RawImage>("Scroll View/Content/RawImage");
            mBack = GetComponent<UIButtonExtension>("TopMenu/Back");
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mBtnBack, new UnityAction(ToBack), AUDIO_TYPE.COMMON_CLICK);
            mBack.onClick.AddListener(ToBack);
        }

        protected override void InitValue()
        {
            mStandardSize.x = rectTransform.rect.width;
            mStandardSize.y = rectTransform.rect.height;
            mInitSize = mStandardSize;
        }

        public void Update()
        {
            // Pinching needs two fingers; with fewer, the scroll view is turned back on so one
            // finger drags the image.
            List<LeanFinger> fingers = LeanTouch.GetFingers(false, false, 2);
            if (fingers == null || fingers.Count < 2)
            {
                if (!scrollRect.enabled)
                {
                    scrollRect.enabled = true;
                }
                return;
            }

            // Scrolling is off during a pinch so a drag does not move the content while it is
            // being resized.
            if (scrollRect.enabled)
            {
                scrollRect.enabled = false;
            }

            // The pinch ratio is near 1 and only its excess is added, so a frame ratio of 1.05
            // moves mCurScale from 1.2 to 1.25.
            float scale = LeanGesture.GetPinchScale(0.1f);
            mCurScale += scale - 1;
            OnSetScaleImage(mCurScale);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // Resetting first puts the content at 1x and the top-left before the new image
            // arrives.
            ResetContent();
            if (mParam != null)
            {
                mShowParam = mParam as string;
                if (headImage != null)
                {
                    headImage.gameObject.SetActive(false);
                }
                // The loading indicator appears only if the load is still running after 0.5
                // seconds; the result callbacks cancel this call.
                mNetLoaderDelay = LeanTween.delayedCall(0.5f, NetLoader.ShowNow);
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(mShowParam,
                    (string url, Texture2D texture2d) =>
                    {
                        OnPickImageEnd(texture2d);
                        texture2d = null;
                        // The image is shown again only after it has been sized, and the loader is
                        // hidden whether or not the delayed show has already fired.
                        headImage.gameObject.SetActive(true);
                        if (mNetLoaderDelay != null)
                        {
                            LeanTween.cancel(mNetLoaderDelay.id);
                            mNetLoaderDelay = null;
                        }
                        NetLoader.HideNow();
                    },
                    (string des, float progress) =>
                    {
                        LogUtils.Log($" des = {des}  {progress.ToString()}");
                    },
                    (string u) =>
                    {
                        // Failure callback: the window closes and an error toast is shown.
                        LogUtils.Log($"{u}  2");
                        if (mNetLoaderDelay != null)
                        {
                            LeanTween.cancel(mNetLoaderDelay.id);
                            mNetLoaderDelay = null;
                        }
                        ToBack();
                        Toast.Show("图片地址错误");
                        NetLoader.HideNow();
                    }
                );
            }
        }

        public void OnZoom(float value)
        {
            // Maps a 0..1 value onto the zoom range; 0.5 gives 1 + (2 - 1) * 0.5 = 1.5.
            OnSetScaleImage(minScale + (maxScale - minScale) * value);
        }

        public void OnPickImageEnd(Texture2D texture)
        {
            if (texture != null)
            {
                float width;
                float height;
                // Fits the texture inside mStandardSize keeping its aspect ratio: if the box is
                // relatively wider than the image, height limits, otherwise width does. For a
                // 1080x1920 box and a 1000x500 image, 0.5625 < 2, so the size becomes 1080x540.
                float imgSacle = texture.width * 1.0f / texture.height;
                if (mStandardSize.x / mStandardSize.y >= imgSacle)
                {
                    width = mStandardSize.y * imgSacle;
                    height = mStandardSize.y;
                }
                else
                {
                    width = mStandardSize.x;
                    height = mStandardSize.x / imgSacle;
                }
                mInitSize = new Vector2(width, height);

                headImage.texture = texture;
                texture = null;
                // The image is given the fitted size before OnScaleImage, so the size change there
                // is zero and the content position is not shifted.
                headImage.rectTransform.sizeDelta = mInitSize;
                OnScaleImage(mInitSize);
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
            // The content moves by half the size change, x opposite and y same sign; growing from
            // 500x500 to 600x600 gives add (100,100) and shifts anchoredPosition by (-50,+50).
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
            // In a ScrollRect, normalizedPosition (0,1) is the left and top edge.
            scrollRect.normalizedPosition = new Vector2(0.0f, 1.0f);
        }

        public override void ToBack()
        {
            base.ToBack();
            // Drops the shown texture and stops any pending loader call so the indicator cannot
            // appear after the window has closed.
            headImage.texture = null;
            if (mNetLoaderDelay != null)
            {
                LeanTween.cancel(mNetLoaderDelay.id);
                mNetLoaderDelay = null;
            }
            NetLoader.HideNow();
        }

    }
}
