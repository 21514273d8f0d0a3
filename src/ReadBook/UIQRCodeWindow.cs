/*
 * Scans a QR code to open VIP membership, either from the live camera preview or from a photo
 * picked from the album, and posts the decoded value with the student ID to the membership URL.
 * Update moves the scan line and, while IsCan is set, asks the SDK_QRCode singleton to decode
 * previewImg. Once that singleton's result is non-null and IsTrue is clear, one request is sent.
 * ReadJsonData handles the reply. On success it stores a local VIP expiry one year ahead and opens
 * the VIP info window. On failure it shows an error, clears the result and pauses scanning for
 * seven seconds through two chained coroutines.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client;
using System.IO;

namespace ReadBook
{
    /// <summary>
    /// 兑换VIP卡
    /// </summary>
    public class UIQRCodeWindow : WWindow, IUpdateInterface
    {

        private RawImage previewImg;

        private Transform ScanFrame;
        private Transform ScanFramepos;
        private Transform ScanFrameposEnd;
        /// <summary>
        /// IsTrue blocks sending a scanned result; it is set when one is sent and after each server
        /// reply, and cleared 7 seconds after a failed code or when the window is shown again.
        /// </summary>
        bool IsTrue;
        /// <summary>
        /// IsCan decides whether Update starts decoding the preview. A failed code clears it, and
        /// PromptDisplayDelay sets it again.
        /// </summary>
        private bool IsCan;

        private Text ErrorText;

        private Button mSelectPhoto;
        protected override void InitUI()
        {
            base.InitUI();
            IsCan = true;
            Button mOpenCamera = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            mOpenCamera.onClick.AddListener(OnReturn);
            ErrorText = CanvasManager.FindGameObj<Text>(transform, "ErrorText");
            IsTrue = false;
            ScanFrame = CanvasManager.FindGameObj<Transform>(transform, "ScanFrame");
            ScanFramepos = CanvasManager.FindGameObj<Transform>(transform, "ScanFramepos");
            ScanFrameposEnd = CanvasManager.FindGameObj<Transform>(transform, "ScanFrameposEnd");
            previewImg = CanvasManager.FindGameObj<RawImage>(transform, "previewImg");
            // The width is set to the screen height and the height to the screen width because the
            // image is then turned -90 degrees, so the rotated preview still fills the screen.
            previewImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);
            previewImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.width);
            //这里注意适配横屏
            previewImg.transform.Rotate(0, 0, -90);
            mSelectPhoto = transform.Find("SelectPhoto").GetComponent<Button>();
            mSelectPhoto.onClick.AddListener(OnClickSelectPhoto);
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            IsTrue = false;
            // Clearing the singleton's result keeps a value left from an earlier visit from being
            // sent as soon as Update runs.
            SingletonMono<SDK_QRCode>.Singleton.result = null;
        }
        public void OnUpload()
        {
            // The checks stop at the first missing permission and show its message. Camera, album
            // read and album write are all needed before the picker opens.
            TSingleton<Native>.Singleton.SetPhotoAllowEdting(false);
            if (!TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.CAMERA"))
            {
                Toast.Show("当前没有相机权限,请设置");
                return;
            }
            if (!TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.READ_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有相册读取权限,请设置");
                return;
            }
            if (!TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.WRITE_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有相册写入权限,请设置");
                return;
            }
            TSingleton<Native>.Singleton.SeletePhoto((string[] strArr) =>
            {
                // Only the first selected path is used. Any file already at its local download
                // path is deleted before DownLoaderFile is called with the picked path.
                var path = strArr[0];
                var localPath = DownLoaderTools.GetlocalPath(path);
                if (File.Exists(localPath))
                {
                    FileUtils.FileDelete(localPath);
                }
                DownLoaderFile(path);
            }, (int code) =>
            {
            }, true);

        }
        public void DownLoaderFile(string localPath)
        {
            // The loading indicator is shown before the download and hidden in both the completed
            // and the error callbacks.
            NetLoader.ShowNow();
            DownLoaderTools.Create<FileDownLoader>().DownLoad(localPath, (string name, byte[] bytes) =>
            {
                // LoadImage resizes the 2x2 placeholder to the picture's own size.
                Texture2D cutImageTexture2D = new Texture2D(2, 2);
                cutImageTexture2D.LoadImage(bytes);
                SetIMG(cutImageTexture2D);
                NetLoader.HideNow();
            }, null, (string des) =>
            {
                NetLoader.HideNow();
            });
        }
        private void SetIMG(Texture texture)
        {
            LogUtils.LogWarning("ID:" + GameDataManager.Instance.GetDefsData().StudentID);
            // The picture is first copied into a readable RGBA32 Texture2D. A null decode result
            // sends nothing and shows no message.
            var value = SingletonMono<SDK_QRCode>.Singleton.DecodeByStaticPic(PictureVonversion2D(texture));
             if(value!=null)
            {
                //开通会员
                ResManager.Instance.SendURLData(URLS.URL_DengLu_KaiTongHuiYuan, "ErWeiMa=" + SingletonMono<SDK_QRCode>.Singleton.DecodeByStaticPic(PictureVonversion2D(texture))
                    +
                    "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID, ReadJsonData, true);
            }

        }
        Texture2D PictureVonversion2D(Texture texture)
        {
            // Blits the source into a temporary render texture and reads its pixels back into a
            // new texture of the same size. It then restores the render texture that was active
            // and releases the temporary one. ReadPixels reads from whatever target is active,
            // which is why active is switched around it.
            Texture2D t2d = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
            RenderTexture oldRT = RenderTexture.active;
            RenderTexture temp = RenderTexture.GetTemporary(texture.width, texture.height, 32);
            Graphics.Blit(texture, temp);
            RenderTexture.active = temp;
            t2d.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
            t2d.Apply();
            RenderTexture.active = oldRT;
            RenderTexture.ReleaseTemporary(temp);
            return t2d;
        }
        void ReadJsonData(string json)
        {
            // Expects a reply shaped like {"data":[{"result":...}]}. result is compared as text
            // with "True", which is how a JSON boolean true prints.
            var obj2 = JsonConvert.DeserializeObject(json) as JObject;
            LogUtils.Log(json);
            var obj = obj2["data"][0];
                if (string.Format("{0}", obj["result"]) == "True")
                {
                DateTime dt = DateTime.Now;
                //设置本地vip过期时间
                string  VipDate=(dt.Year + 1).ToString() + "年" + dt.Month.ToString() + "月" + dt.Day.ToString() + "号";
                {
                    GameDataManager.Instance.GetDefsData().StudentVipValidUntil= VipDate;
                    GameDataManager.Instance.GetDefsData().StudentVipLevel = 1.ToString();
                    // Local data is updated before ToBack, and the VIP window then opens with the
                    // new expiry string. IsTrue stays set, so this window sends no further scan.
                    GameDataManager.Instance.InterFaceData(null);
                    ToBack();
                    TSingleton<UIManager>.Singleton.ShowWindow<UILoginVipCardinfoWindow>(UIWindowType.UI_LOGIN_VIP_WINDOW).
                        OnRefresh(GameDataManager.Instance.GetDefsData().StudentVipValidUntil);
                    Canvas_Waiting.Show(false, 15f); 
                    IsTrue = true;
                }
                }
                else
                {
                    //校验失败
                    ErrorText.GetComponent<Text>().color = Color.red;
                    ErrorText.text = "二维码错误";
                    //开启协成延时
                    MethodManager.Singleton.DoCoroutine(PromptDisplay());
                    SingletonMono<SDK_QRCode>.Singleton.result = null;
                    // With IsCan false, Update stops starting new decodes until PromptDisplayDelay
                    // sets it again. Clearing result keeps the same code from being sent again.
                    IsCan = false;
                }

                // IsTrue is set after either outcome, so the next send waits for AfterShow or for
                // the failure timer.
                IsTrue = true;
            
        }
        private IEnumerator PromptDisplay()
        {
            // After 4 seconds the prompt's grey color and text come back. PromptDisplayDelay then
            // waits 3 more seconds before scanning resumes, 7 seconds in all.
            yield return new WaitForSeconds(4);
            ErrorText.GetComponent<Text>().color = new Color32(153, 153, 153, 255);
            ErrorText.text = "请扫描vip读者二维码激活您的vip身份";
            MethodManager.Singleton.DoCoroutine(PromptDisplayDelay());
        }
        private IEnumerator PromptDisplayDelay()
        {
            yield return new WaitForSeconds(3);
            IsTrue = false;
            IsCan = true;
        }

        //点击相册上传
        void OnClickSelectPhoto()
        {
            OnUpload();
        }
        void OnReturn()
        {
            ToBack();
        }
        public void Update()
        {
            //注意扫描线需要在Unity窗口播放时才会移动和图片延迟问题
            if (ScanFrame == null) return;
            if (ScanFrameposEnd == null) return;
            if (ScanFramepos == null) return;
            if (SingletonMono<SDK_QRCode>.Singleton == null) return;
            if (ScanFrame.transform.localPosition == ScanFrameposEnd.localPosition)
            {
                ScanFrame.transform.localPosition = ScanFramepos.localPosition;
            }
            // The scan line moves 260 local units per second toward the end marker. MoveTowards
            // lands exactly on the target, so the equality test above is met and the line jumps
            // back to the start.
            ScanFrame.transform.localPosition = Vector3.MoveTowards(ScanFrame.transform.localPosition, ScanFrameposEnd.localPosition, 260 * Time.deltaTime);

            if (IsCan)
            {
                // A decode is started on every frame while IsCan holds. The callback is empty, and
                // the code below reads the singleton's result instead.
                if (previewImg != null)
                    SingletonMono<SDK_QRCode>.Singleton.OnStartDecodeQRCode(previewImg, (result) =>
                    {
             
                    });
            }
            // Sends once per decoded result while not blocked; IsTrue is set when the request goes
            // so it is not repeated while the reply is pending.
            if (SingletonMono<SDK_QRCode>.Singleton.result != null && !(IsTrue))
            {
                //开通会员
                IsTrue = true;

                ResManager.Instance.SendURLData(URLS.URL_DengLu_KaiTongHuiYuan, "ErWeiMa=" + SingletonMono<SDK_QRCode>.Singleton.result
                    +
                    "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID, ReadJsonData, true);
            }
        }
    }
}
