/*
 * Manages the two photo slots of the homework submission window: the user can pick, upload,
 * enlarge or remove the photo in each slot. HomeworkImageItem wraps two child objects as PhotoBtn
 * instances and gives each its slot number and stored image from the homework data. The slot
 * number decides whether the window's ImgUrl1 or ImgUrl2 gets the uploaded URL or is cleared. An
 * upload opens the native photo picker, waits 0.1 seconds, reads the file, re-encodes it as JPG
 * and posts it, then shows the thumbnail of the returned URL.
 */
using Client;
using Client.UniMic;
using GFramework;
using SolreLor;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    public class HomeworkImageItem : WObject
    {
        private PhotoBtn mBtn1;
        private PhotoBtn mBtn2;
        private HomeworkData mHomeworkData;
        private UISubmitHomeworkWindow mUIHomeworkWindow;

        protected override void InitUI()
        {
            base.InitUI();
            // Slot 1 is filled from ImgContent1 and writes ImgUrl1; slot 2 is filled from
            // ImgContent2 and writes ImgUrl2.
            mBtn1 = WObject.Create<PhotoBtn>(transform.Find("PhotoBtn1").gameObject);
            mBtn2 = WObject.Create<PhotoBtn>(transform.Find("PhotoBtn2").gameObject);
        }

        /// <summary>
        /// If the homework or the window is null, this logs and returns before either slot is
        /// filled.
        /// </summary>
        public void SetContent(int index, HomeworkData homework, UISubmitHomeworkWindow uIHomeworkWindow)
        {
            mHomeworkData = homework;
            mUIHomeworkWindow = uIHomeworkWindow;
            if (mHomeworkData == null)
            {
                LogUtils.Log("mHomeworkData is null");
                return;
            }

            if (uIHomeworkWindow == null)
            {
                LogUtils.Log("uIHomeworkWindow is null");
                return;
            }

            if (mBtn1 != null)
            {
                mBtn1.SetContent(1, mHomeworkData.ImgContent1, mUIHomeworkWindow);
                mBtn1.Show();
            }

            if (mBtn2 != null)
            {
                mBtn2.SetContent(2, mHomeworkData.ImgContent2, mUIHomeworkWindow);
                mBtn2.Show();
            }
        }
    }

    public class PhotoBtn : WObject
    {
        private UIButtonExtension uibuttonextension_PhotoBtn1;
        private Image image_camera;
        private GFramework.SimpleRoundedImage simpleroundedimage_RawImage;
        private UIButtonExtension uibuttonextension_RawImage;
        private UIButtonExtension uibuttonextension_CloseBtn;
        private Vector2 mStandardSize = new Vector2(1024, 1024);
        /// <summary>
        /// Slot number: 1 targets ImgUrl1, and any other value targets ImgUrl2.
        /// </summary>
        private int mIndex;
        private UISubmitHomeworkWindow mUIHomeworkWindow;
        /// <summary>
        /// Full-size URL that OnScaleClick opens; an empty value means there is nothing to enlarge.
        /// </summary>
        private string mImgUrl;

        protected override void InitUI()
        {
            base.InitUI();
            // The slot's own button starts an upload, tapping the image enlarges it, and the
            // image's CloseBtn child removes the photo.
            uibuttonextension_PhotoBtn1 = transform.GetComponent<UIButtonExtension>();
            image_camera = transform.Find("camera").GetComponent<Image>();
            simpleroundedimage_RawImage = transform.Find("RawImage").GetComponent<GFramework.SimpleRoundedImage>();
            uibuttonextension_RawImage = transform.Find("RawImage").GetComponent<UIButtonExtension>();
            uibuttonextension_CloseBtn = transform.Find("RawImage/CloseBtn").GetComponent<UIButtonExtension>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            this.uibuttonextension_PhotoBtn1.onClick.AddListener(OnUpload);
            this.uibuttonextension_RawImage.onClick.AddListener(OnScaleClick);
            this.uibuttonextension_CloseBtn.onClick.AddListener(OnCloseClick);
        }

        public void SetContent(int index, string imgUrl, UISubmitHomeworkWindow uIHomeworkWindow)
        {
            mIndex = index;
            // mImgUrl takes Utils.GetImageURL's result even when imgUrl is empty, so OnScaleClick
            // checks that result rather than the raw value.
            mImgUrl = Utils.GetImageURL(imgUrl);
            this.mUIHomeworkWindow = uIHomeworkWindow;
            if (uIHomeworkWindow == null)
            {
                LogUtils.Log("uIHomeworkWindow is null");
                return;
            }

            // An empty slot hides the image and skips the thumbnail load.
            if (string.IsNullOrEmpty(imgUrl))
            {
                this.simpleroundedimage_RawImage.gameObject.SetActive(false);
                return;
            }

            // Only the thumbnail, named by Utils.GetImgThumbnailName, is loaded for display; the
            // full URL is kept for enlarging.
            string md5 = Utils.GetImgThumbnailName(imgUrl);
            this.simpleroundedimage_RawImage.gameObject.SetActive(true);
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(md5, (string url, Texture2D texture) =>
            {
                // The old sprite is destroyed before it is replaced, so repeated loads do not
                // leave sprites behind. The new sprite covers the whole texture, with its pivot at
                // the bottom-left corner and 100 pixels per unit.
                GameObject.DestroyImmediate(this.simpleroundedimage_RawImage.sprite, true);
                this.simpleroundedimage_RawImage.sprite
                = Sprite.Create(texture,
                        new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0, 0), 100);
            }, null, (string des) =>
            {
                // If the thumbnail fails to load, only NetLoader.HideNow runs.
                NetLoader.HideNow();
            });
        }

        /// <summary>
        /// 放大
        /// </summary>
        public void OnScaleClick()
        {
            // Opens AdjustImageWindow with the full-size URL, but only when one is set.
            if (string.IsNullOrEmpty(mImgUrl))
            {
                return;
            }

            TSingleton<UIManager>.Singleton.ShowWindow<AdjustImageWindow>(UIWindowType.UI_ADJUST_IMG_WINDOW, mImgUrl);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void OnCloseClick()
        {
            // Hides the image, frees its sprite and clears both the local URL and the window slot
            // chosen by mIndex; there is no TeacherComm check here.
            this.simpleroundedimage_RawImage.gameObject.SetActive(false);
            GameObject.DestroyImmediate(this.simpleroundedimage_RawImage.sprite, true);
            mImgUrl = "";
            if (mIndex == 1)
            {
                mUIHomeworkWindow.ImgUrl1 = "";
            }
            else
            {
                mUIHomeworkWindow.ImgUrl2 = "";
            }
        }

        /// <summary>
        /// 上传图片
        /// </summary>
        public void OnUpload()
        {
            // Checks in this order: grading state, then camera, storage read and storage write
            // permissions, stopping at the first failure with a toast. Editing is turned off
            // before the picker opens.
            if (mUIHomeworkWindow.TeacherComm != 0)
            {
                Toast.Show("作业已经批改完成 不能再次提交哦");
                return;
            }
            TSingleton<Native>.Singleton.SetPhotoAllowEdting(false);
            if (TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.CAMERA") == false)
            {
                Toast.Show("当前没有相机权限,请设置");
                return;
            }

            if (TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.READ_EXTERNAL_STORAGE") == false)
            {
                Toast.Show("当前没有相册读取权限,请设置");
                return;
            }

            if (TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.WRITE_EXTERNAL_STORAGE") == false)
            {
                Toast.Show("当前没有相册写入权限,请设置");
                return;
            }
            TSingleton<Native>.Singleton.SeletePhoto((string[] strArr) =>
            {
                // Only the first picked path is used. Any existing file at the local path
                // DownLoaderTools maps it to is deleted first, so the download below starts
                // without that earlier copy.
                var localPath = strArr[0];
                var localpath1 = DownLoaderTools.GetlocalPath(localPath);
                if (System.IO.File.Exists(localpath1)) FileUtils.FileDelete(localpath1);
                MethodManager.Singleton.DoCoroutine(DownFile(localPath));
            }, (int code) =>
            {
            }, true);

        }


        /// <summary>
        /// Waits 0.1 seconds and then uploads; it runs as a coroutine started through
        /// MethodManager.
        /// </summary>
        IEnumerator DownFile(string localPath)
        {
            yield return new WaitForSeconds(0.1f);
            DownLoaderFile(localPath);
        }


        /// <summary>
        /// 上传图片进度
        /// </summary>
        /// <param name="localPath"></param>
        public void DownLoaderFile(string localPath)
        {
            // Reads the picked file, decodes it into a texture and posts a JPG re-encoding to
            // URLS.URL_UploadZuoYe. On a usable reply it stores the returned URL in mImgUrl and in
            // the window slot, and shows that URL's thumbnail.
            mUIHomeworkWindow.SetShow(true, "图片上传中...");
            var httper = DownLoaderTools.Create<FileDownLoader>();
            httper.DownLoad(localPath, (name, bytes) =>
            {
                var texture = new Texture2D(2, 2);
                // LoadImage replaces the 2x2 starting size with the decoded image's dimensions, so
                // EncodeToJPG re-encodes the picked photo whatever its original format.
                texture.LoadImage(bytes);

                // tex refers to the same Texture2D as texture; it is not a copy.
                var tex = texture;
                //使用FileTool
                TSingleton<FileTools>.Singleton.UploadFiles(URLS.URL_UploadZuoYe, tex.EncodeToJPG(), localPath, (res) =>
                 {
                     GameObject.DestroyImmediate(texture);
                     GameObject.DestroyImmediate(tex);
                     // An empty reply only hides the status, leaving mImgUrl and the window slot
                     // unchanged.
                     if (string.IsNullOrEmpty(res))
                     {
                         mUIHomeworkWindow.SetShow(false);
                         return;
                     }
                     LogUtils.LogWarning("res:" + res);
                     mUIHomeworkWindow.SetShow(false);
                     var uploadResult = JsonMapper.ToObject<MessageData.UpLoadResult>(res);
                     if (uploadResult == null) return;

                     if (string.IsNullOrEmpty(uploadResult.files)) return;

                     var path = Utils.GetUpLoadURL(uploadResult.files);
                     mImgUrl = path;
                     // The thumbnail name comes from the uploaded URL, so the slot now shows the
                     // server's copy.
                     string md5 = Utils.GetImgThumbnailName(path);
                     this.simpleroundedimage_RawImage.gameObject.SetActive(true);
                     TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(md5, (string url, Texture2D texture1) =>
                     {
                         GameObject.DestroyImmediate(this.simpleroundedimage_RawImage.sprite, true);
                         this.simpleroundedimage_RawImage.sprite
                             = Sprite.Create(texture1, new Rect(0, 0, texture1.width, texture1.height), new Vector2(0, 0), 100);
                     }, null, (string des) =>
                     {
                         mUIHomeworkWindow.SetShow(false);
                     });
                     // Slot 1 writes ImgUrl1, and every other index writes ImgUrl2, matching
                     // OnCloseClick.
                     if (mIndex == 1)
                     {
                         mUIHomeworkWindow.ImgUrl1 = path;
                     }
                     else
                     {
                         mUIHomeworkWindow.ImgUrl2 = path;
                     }
                 }, () =>
                 {
                     // A failed upload shows a toast and hides the status; unlike the audio
                     // upload, no retry dialog is offered.
                     Toast.Show("上传失败");
                     mUIHomeworkWindow.SetShow(false);
                 }, (string pro) =>
                 {
                     mUIHomeworkWindow.SetShow(true, "图片上传中" + pro + "...");
                     LogUtils.Log(" pro " + pro);
                 });
            }, null, (string des) =>
            {
                // If reading the picked file fails, only the status is hidden.
                mUIHomeworkWindow.SetShow(false);
            });
        }
    }
}
