/*
 * Shows a mind-map picture that is downloaded for a course and book, lets the user pan and
 * pinch-zoom it, and shares a screenshot of it. InitValue takes the fitting box from the window's
 * own rect. AfterShow resets the view, requests a QR code and loads the background and the first
 * picture of a comma-separated list; OnPickImageEnd then fits that picture into the box. Zoom runs
 * from Update through OnSetScaleImage to OnScaleImage, which keep the scale within its limits and
 * size the scroll content to the image. Sharing hides the top buttons, shows the QR panel, resets
 * the zoom, and a coroutine saves the screen as a PNG for the share window.
 */
using SolreLor;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace ReadBook
{
    public class AdjustMindMapWindow : WWindow, IUpdateInterface
    {
        private UIButtonExtension mBtnBack = null;
        private UIButtonExtension mGoshare = null;
        private ScrollRect scrollRect = null;
        private RawImage headImage = null;
        private RawImage headImages = null;
        /// <summary>
        /// Zoom factor applied to mInitSize; ResetContent puts it back to 1, and Update changes it
        /// by the pinch amount each frame.
        /// </summary>
        private float mCurScale = 1.0f;
        private float minScale = 1.0f;
        private float maxScale = 3f;//设定为1.0f~3.0f
        /// <summary>
        /// Picture size at zoom 1. InitValue starts it at the window size, and OnPickImageEnd
        /// replaces it with the fitted size of the downloaded texture.
        /// </summary>
        private Vector2 mInitSize;
        /// <summary>
        /// Pending 0.5 s call that shows the loading indicator. It is cancelled on download
        /// success, on failure and in ToBack, so the indicator cannot appear after the work has
        /// ended.
        /// </summary>
        private LTDescr mNetLoaderDelay = null;
        /// <summary>
        /// Box the picture is fitted into. The 1024x1024 default is overwritten by the window's
        /// rect size in InitValue.
        /// </summary>
        private Vector2 mStandardSize = new Vector2(1024, 1024);
        /// <summary>
        /// Fitted picture size from the last OnPickImageEnd; it stays 0 until a picture has been
        /// fitted.
        /// </summary>
        private float width;
        private float height;
        private MindMapClass mShowParam;
        private Transform mContent;
        private RawImage mBackGround;
        private Transform mShareDown;
        private RawImage mQRCode;
        /// <summary>
        /// Entries split from MinMapBg; only the first one is downloaded.
        /// </summary>
        private string[] ImageUrl;
        private string QRUrl;
        private bool _mouseDown;
        protected override void InitUI()
        {
            base.InitUI();
            mBtnBack = GetComponent<UIButtonExtension>("TopMenu/backButton");
            scrollRect = GetComponent<ScrollRect>("Scroll View");
            mContent = scrollRect.transform.Find("Content");
            headImage = GetComponent<RawImage>("Scroll View/Content/RawImage");
            headImages = GetComponent<RawImage>("Scroll View/Content/RawImages");
            mGoshare = GetComponent<UIButtonExtension>("TopMenu/GoShare");
            mBackGround = GetComponent<RawImage>("Background");
            mShareDown = GetComponent<Transform>("ShareDown");
            mQRCode = GetComponent<RawImage>("ShareDown/QRCode");
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mBtnBack, ToBack, AUDIO_TYPE.COMMON_CLICK);
            mGoshare.onClick.AddListener(OnShareEvent);
        }
        protected override void InitValue()
        {
            mStandardSize.x = this.rectTransform.rect.width;
            mStandardSize.y = this.rectTransform.rect.height;
            mInitSize = mStandardSize;
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // Clears zoom and scroll first, so a previous showing does not carry over into this
            // one.
            ResetContent();
            mShareDown.gameObject.SetActive(false);
            if (mParam != null)
            {
                mShowParam = mParam as MindMapClass;
                // The QR callback reads the URL from the shared GameData response and joins it to
                // the native host before downloading the image.
                CommonReqUtil.ReqGetMindMapQRCodes(mShowParam.courseID, mShowParam.bookID, () =>
                {
                    QRUrl = TSingleton<GameData>.Singleton.GetMindMapQRCode.data.url;
                    if (!string.IsNullOrEmpty(QRUrl))
                    {
                        string url1 = StringUtils.LinkText(TSingleton<Native>.Singleton.Host, QRUrl);
                        DownLoaderTools.Create<TextureDownLoader>().DownLoad(url1, (string url, Texture2D texture1) =>
                        {
                            mQRCode.texture = texture1;
                        }, null, (string des) =>
                        {
                            LogUtils.Log("reult =  " + des);
                        });
                    }
                });
                if (!string.IsNullOrEmpty(mShowParam.background))
                {
                    DownLoaderTools.Create<TextureDownLoader>().DownLoad(Utils.GetImageURL(mShowParam.background), (string str, Texture2D texture) =>
                     {
                         mBackGround.texture = texture;
                     }, null, (string reult) =>
                     {
                         LogUtils.Log("reult =  " + reult);
                     });
                }
                // The picture loads only when MinMapBg is set and SiWeiIsPause is exactly "0"; in
                // any other case the window shows no mind map.
                if (!string.IsNullOrEmpty(mShowParam.MinMapBg) && mShowParam.SiWeiIsPause == "0")
                {
                    ImageUrl = new string[Utils.TruncateComma(mShowParam.MinMapBg).Length];
                    ImageUrl = Utils.TruncateComma(mShowParam.MinMapBg);
                    if (headImage != null)
                    {
                        // Kept hidden until the texture arrives. width and height still hold the
                        // last fitted size here, or 0 on a first show.
                        headImage.gameObject.SetActive(false);
                        headImage.rectTransform.sizeDelta = new Vector2(width, height);
                        // The loading indicator appears only if the download takes longer than
                        // half a second.
                        mNetLoaderDelay = LeanTween.delayedCall(0.5f, NetLoader.ShowNow);
                        DownLoaderTools.Create<TextureDownLoader>().DownLoad(Utils.GetImageURL(ImageUrl[0]), (string url, Texture2D texture2d) =>
                        {
                            OnPickImageEnd(texture2d);
                            texture2d = null;
                            headImage.gameObject.SetActive(true);
                            if (mNetLoaderDelay != null)
                            {
                                LeanTween.cancel(this.mNetLoaderDelay.id);
                                mNetLoaderDelay = null;
                            }
                            // After fitting, the content and both images go back to local origin,
                            // so panning starts from a neutral position.
                            mContent.transform.localPosition = Vector3.zero;
                            headImage.transform.localPosition = Vector3.zero;
                            headImage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            headImage.GetComponent<RectTransform>().transform.localPosition = Vector3.zero;
                            headImages.GetComponent<RectTransform>().transform.localPosition = Vector3.zero;
                            SolreLor.NetLoader.HideNow();
                        }, (string des, float progress) =>
                        {
                            LogUtils.Log(" des = " + des + "  " + progress.ToString());
                        }, (string u) =>
                        {
                            if (mNetLoaderDelay != null)
                            {
                                LeanTween.cancel(this.mNetLoaderDelay.id);
                                mNetLoaderDelay = null;
                            }
                            ToBack();
                            Toast.Show("老师上传中，请耐心等待哦！");
                            SolreLor.NetLoader.HideNow();
                        });
                    }
                }
            }
        }
        public void SetShareBtnEvent()
        {
            mGoshare.gameObject.SetActive(true);
            mBtnBack.gameObject.SetActive(true);
            mShareDown.gameObject.SetActive(false);
        }
        private void OnShareEvent()
        {
            // Hiding both buttons and showing the QR panel before capture means the screenshot
            // holds only the picture and the code.
            mGoshare.gameObject.SetActive(false);
            mBtnBack.gameObject.SetActive(false);
            mShareDown.gameObject.SetActive(true);
            // ResetContent sizes the image to the whole box, so the fitted width and height are
            // put back after it.
            ResetContent();
            if (headImage != null)
            {
                mContent.transform.localPosition = Vector3.zero;
                headImage.GetComponent<RectTransform>().transform.localPosition = Vector3.zero;
                headImages.GetComponent<RectTransform>().transform.localPosition = Vector3.zero;
                headImage.rectTransform.sizeDelta = new Vector2(width, height);
            }
            // Capture has to wait for a rendered frame, so it runs as a coroutine.
            MethodManager.Singleton.DoCoroutine(CaptureCoroutine());
        }
        private IEnumerator CaptureCoroutine()
        {
            // Waiting for end of frame lets the button and panel changes be drawn before the back
            // buffer is read.
            yield return new WaitForEndOfFrame();
            Rect dd = new Rect(0, 0, Screen.width, Screen.height);
            Texture2D shotImage = null;
            if (shotImage == null)
            {
                shotImage = new Texture2D((int)dd.width, (int)dd.height, TextureFormat.RGB24, false); //格式根据需要自己设定
            }
            // Copies the whole screen into the texture; Apply uploads it before it is encoded to
            // PNG.
            shotImage.ReadPixels(dd, 0, 0);
            shotImage.Apply();
            byte[] bytes = shotImage.EncodeToPNG();
            // The PNG bytes are already held, so the texture is destroyed to free it.
            UnityEngine.Object.Destroy(shotImage);
            // Fixed file name in the temp folder, overwritten on every share; the same path is
            // passed to the share window as the image to send.
            System.IO.File.WriteAllBytes(PathUtils.TempPath + "/ShareIcon.png", bytes);
            TSingleton<UIManager>.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam()
            {
                name = UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName,
                ShareContent = "思维导图",
                IsShareImage = true,
                IsShareImagePath = PathUtils.TempPath + "/ShareIcon.png"
            });
        }
        //选图成功后，记录图片
        public void OnPickImageEnd(Texture2D texture)
        {
            if (texture != null)
            {
                // Aspect ratio of the texture. Example with a 1000x800 box (ratio 1.25): a
                // 2000x1000 texture (ratio 2) takes the else branch and gives 1000x500; a 500x1000
                // texture (ratio 0.5) takes the first branch and gives 400x800.
                float size = (float)texture.width / (float)texture.height;
                if (mStandardSize.x / mStandardSize.y >= size)
                {
                    width = mStandardSize.y * size;
                    height = mStandardSize.y;
                }
                else
                {
                    width = mStandardSize.x;
                    height = mStandardSize.x / size;
                }
                mInitSize = new Vector2(width, height);
                headImage.texture = texture;
                texture = null;
                this.headImage.rectTransform.sizeDelta = this.mInitSize;
                // The image already has this size, so the delta inside is zero: only the scroll
                // content is resized and nothing shifts.
                OnScaleImage(this.mInitSize);
            }
        }
        private void OnSetScaleImage(float scale)
        {
            // Clamped to minScale..maxScale; for example 0.8 becomes 1 and 3.4 becomes 3.
            mCurScale = scale;
            if (mCurScale < minScale)
            {
                mCurScale = minScale;
            }
            if (mCurScale > maxScale)
            {
                mCurScale = maxScale;
            }
            // Example: mInitSize 1000x500 at scale 2 gives 2000x1000.
            Vector2 size = new Vector2(this.mInitSize.x * mCurScale, this.mInitSize.y * mCurScale);
            OnScaleImage(size);
        }
        private void OnScaleImage(Vector2 sizeDelta)
        {
            // Size change from the current image size, used to move the content by half of it.
            Vector2 delta = sizeDelta - this.headImage.rectTransform.sizeDelta;
            this.headImage.rectTransform.sizeDelta = sizeDelta;
            this.scrollRect.content.sizeDelta = this.headImage.rectTransform.sizeDelta;
            // Example: growing from 1000x500 to 2000x1000 gives a delta of 1000x500, so the
            // content moves by (-500, +250).
            scrollRect.content.anchoredPosition += new Vector2(-delta.x * 0.5f, delta.y * 0.5f);
        }
        private void ResetContent()
        {
            this.mCurScale = 1;
            // Uses the full box, not the fitted size; callers that need the fitted size set it
            // afterwards.
            this.headImage.rectTransform.sizeDelta = mStandardSize;
            this.scrollRect.content.sizeDelta = this.headImage.rectTransform.sizeDelta;
            this.scrollRect.content.anchoredPosition = Vector3.zero;
            // In a ScrollRect, (0, 1) is the top-left scroll position.
            this.scrollRect.normalizedPosition = new Vector2(0, 1);
        }

        public void Update()
        {

            // One-finger drag moves the handle at half the finger speed, and the picture then
            // follows the handle's local position.
            if (1 == Input.touchCount)
            {

                if (TouchPhase.Moved == Input.GetTouch(0).phase)
                {
                    Vector2 change = Input.GetTouch(0).deltaPosition;
                    // headImages acts as the handle: it moves by half the touch delta, and
                    // headImage copies its local position.
                    headImages.transform.Translate(change.x * 0.5f, change.y * 0.5f, 0);
                    headImage.GetComponent<RectTransform>().transform.localPosition = headImages.gameObject.transform.localPosition;
                }
            }
            var fingers = Lean.Touch.LeanTouch.GetFingers(false, false, 2);
            if (fingers != null)
            {
                var fingerCount = fingers.Count;
            }
            // The scroll rect is switched off, so movement comes only from the touch code in this
            // method.
            if (this.scrollRect.enabled)
            {
                this.scrollRect.enabled = false;
            }
            // GetPinchScale returns the frame's spread ratio and 1 without a pinch, so subtracting
            // 1 adds nothing when there is none. A ratio of 1.05 raises the scale by 0.05.
            var pinchScale = Lean.Touch.LeanGesture.GetPinchScale(0.1f);
            mCurScale += pinchScale - 1;
            OnSetScaleImage(this.mCurScale);
        }

        public override void ToBack()
        {
            base.ToBack();
            // Drops the mind-map texture, and cancels the delayed indicator so it cannot show
            // after the window closes.
            headImage.texture = null;
            if (mNetLoaderDelay != null)
            {
                LeanTween.cancel(this.mNetLoaderDelay.id);
                mNetLoaderDelay = null;
            }
            SolreLor.NetLoader.HideNow();
        }
    }
}
