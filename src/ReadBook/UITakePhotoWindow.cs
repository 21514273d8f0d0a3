/*
 * Lets the user pick an image from the album or capture one with the device camera, then uploads
 * it as the student's head image and refreshes any open profile windows with it. A bottom panel
 * (bg2) slides in and out: PlayAction sets the start position, target and mode, and Update moves
 * it each frame until it reaches the target. The album path runs through SDK_Photo.SelectPhoto
 * into EmitMessage, which branches on which other windows are open. The camera path shows bg3 with
 * a WebCamTexture preview, and OnClickTake starts the GetTexture coroutine, which grabs a centred
 * square of the screen and uploads it.
 */
using Client;
using SolreLor;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ReadBook
{
    //拍照界面
    public class UITakePhotoWindow : WWindow, IUpdateInterface
    {
        Button butong_phone;
        Button butong_paishe;
        Button butong_back;
        Transform bg2;
        /// <summary>
        /// Target y of the current slide: 0 when sliding in, -520 when sliding out.
        /// </summary>
        float to;
        /// <summary>
        /// Slide speed in anchored units per second. 520 units at 1400 take about 0.37 seconds.
        /// </summary>
        float speed;
        /// <summary>
        /// Slide state: 0 idle, 1 sliding in, 2 sliding out. The bg2 buttons ignore clicks unless
        /// it is 0.
        /// </summary>
        int mode;
        /// <summary>
        /// Working copy of bg2's anchored position. Update changes its y and writes it back each
        /// frame.
        /// </summary>
        Vector3 vec;

        Transform bg3;
        Button button_back2;
        Button button_take;
        RawImage camera;
        /// <summary>
        /// Static, so it is shared by every instance. It is set to ConfigSaveDir plus "/head.jpg"
        /// just before each upload.
        /// </summary>
        static string filename;
        /// <summary>
        /// Live camera preview. It is replaced on each capture-button press and stopped on back,
        /// after a capture, or before being replaced.
        /// </summary>
        WebCamTexture requestedWebCam;
        protected override void InitUI()
        {
            base.InitUI();
            bg2 = transform.Find("bg2");
            butong_phone = bg2.Find("Buttonphone").GetComponent<Button>();
            butong_phone.onClick.AddListener(OnClickPhone);

            butong_paishe = bg2.Find("Buttonpaishe").GetComponent<Button>();
            butong_paishe.onClick.AddListener(OnClickPaiShe);

            butong_back = bg2.Find("ButtonCancel").GetComponent<Button>();
            butong_back.onClick.AddListener(OnClickBack);
            speed = 1400;
            mode = 0;
            // Starts the slide-in as soon as the UI is built. AfterShow repeats it on every later
            // show.
            PlayAction(1);

            bg3 = transform.Find("bg3");
            // The camera panel stays hidden until the capture button opens it.
            bg3.gameObject.SetActive(false);
            button_back2 = bg3.Find("btnback").GetComponent<Button>();
            button_back2.onClick.AddListener(OnClickBack2);

            camera = bg3.Find("mask/camera").GetComponent<RawImage>();
            button_take = bg3.Find("btntake").GetComponent<Button>();
            button_take.onClick.AddListener(OnClickTake);

            // The three permissions are requested in a chain: each request runs only from the
            // previous request's first callback. A toast about the missing permission shows from
            // the second callback. The final first callback does nothing.
            PermissionManager.Singleton.ReqPermiss("android.permission.CAMERA", () =>
            {
                PermissionManager.Singleton.ReqPermiss("android.permission.READ_EXTERNAL_STORAGE", () =>
                {
                    PermissionManager.Singleton.ReqPermiss("android.permission.WRITE_EXTERNAL_STORAGE", () =>
                    {

                    }, () =>
                    {
                        Toast.Show("当前没有相册写入权限,请设置");
                    });


                }, () =>
                {
                    Toast.Show("当前没有相册读取权限,请设置");
                });
            }, () =>
            {
                Toast.Show("当前没有相机权限,请设置");
            });
        }

        /// <summary>
        /// Shows a one-button system dialog with the text. When the confirm button is pressed, the
        /// same text is logged.
        /// </summary>
        public static void SetAlertStr(string str)
        {
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (type, param) =>
            {
                if (DIALOG_BOTTON_TYPE.CONFIRM == type)
                    LogUtils.Log( str);
            }, "系统提示", str, "确定");
        }
        public void Update()
        {
            // Mode 1 raises y until it reaches the target. At 60 frames per second each step is
            // about 23.3 units, so -520 reaches 0 in 23 frames, with the last step clamped to
            // exactly 0.
            if (1 == mode)
            {
                vec.y += speed * Time.deltaTime;
                if (vec.y >= to)
                {
                    vec.y = to;
                    mode = 0;
                }

                bg2.GetComponent<RectTransform>().anchoredPosition = vec;
            }
            else if (2 == mode)
            {
                vec.y -= speed * Time.deltaTime;
                // Mode 2 lowers y to -520. Only once it is clamped there does ToBack run, so the
                // window closes after the panel has left the screen.
                if (vec.y <= to)
                {
                    vec.y = to;
                    mode = 0;
                    ToBack();
                }

                bg2.GetComponent<RectTransform>().anchoredPosition = vec;
            }
        }
        void OnClickPhone()
        {
            // Ignores album clicks while the panel is still sliding.
            if (mode != 0)
                return;
            // The photo SDK component is looked up by GameObject name on each click rather than
            // cached.
            GameObject go = GameObject.Find("WeChatComponent");
            SDK_Photo sd = go.GetComponent<SDK_Photo>();
            sd.SelectPhoto((str) =>
            {
                LogUtils.Log("path " + str);
                // The selected path goes straight into EmitMessage, which decides where the
                // picture is used.
                EmitMessage(str);
            });
        }
        public void OnUploadClick()
        {
            Native.Singleton.SetPhotoAllowEdting(false);//0不截图
            // The permissions are checked in order, and the first missing one shows its toast and
            // stops the flow. All three must already be granted, for example by the chain
            // requested in InitUI.
            if (!PermissionManager.Singleton.HasAuth("android.permission.CAMERA"))
            {
                Toast.Show("当前没有相机权限,请设置");
                return;
            }
            if (!PermissionManager.Singleton.HasAuth("android.permission.READ_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有相册读取权限,请设置");
                return;
            }
            if (!PermissionManager.Singleton.HasAuth("android.permission.WRITE_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有相册写入权限,请设置");
                return;
            }

            Native.Singleton.SeletePhoto((string[] strArr) =>
            {
                // Only the first selected item is used. Any existing local copy is deleted first
                // so the download writes a fresh file.
                string remotePath = strArr[0];
                string localPath = DownLoaderTools.GetlocalPath(remotePath);
                LogUtils.Log("localPath = " + localPath);
                if (File.Exists(localPath))
                    FileUtils.FileDelete(localPath);
                DownLoaderFile(remotePath);
            }, (code) =>
            {
            }, true);
        }
        public void DownLoaderFile(string localPath)
        {
            // The loading overlay is shown here and hidden in the last callback passed to
            // DownLoad. The parameter receives the remote path passed from OnUploadClick.
            NetLoader.ShowNow();
            DownLoaderTools.Create<FileDownLoader>().DownLoad(localPath, (name, bytes) =>
            {
                // LoadImage resizes the texture to the decoded image, so the 2×2 size is only a
                // placeholder allocation.
                Texture2D tex2d = new Texture2D(2, 2);
                tex2d.LoadImage(bytes);
            }, null, (des) =>
            {
                NetLoader.HideNow();
            });

        }
        void SetIMG(Texture texture)
        {
        }
        //发送消息
        public void EmitMessage(string path)
        {
            // Decides by the open windows. If the QR code window is open, only the waiting overlay
            // is cleared. If the homework-submit window is open, the picture is loaded and this
            // window is deactivated. Otherwise the picture becomes the student's head image.
            Canvas_Waiting.Show(true);
            if (TSingleton<UIManager>.Singleton.GetWindow<UIQRCodeWindow>(UIWindowType.UI_QRCODE_WINDOW) != null)
            {
                Canvas_Waiting.Show(false);
            }
            else if (TSingleton<UIManager>.Singleton.GetWindow<UISubmitHomeworkWindow>(UIWindowType.UI_SUBMIT_HOMEWORK_WINDOW) != null)
            {
                ResManager.Instance.LoadPicture(path,
             delegate (string str, Texture2D Sprite)
             {
                 Canvas_Waiting.Show(false);
                 // A failed load leaves the window active and only clears the waiting overlay.
                 if (Sprite == null)
                 {

                     return;
                 }
                 byte[] data = Sprite.EncodeToPNG();
                 this.gameObject.SetActive(false);
             }, null);


            }
            else
            {
                ResManager.Instance.LoadPicture(path,
                 delegate (string strimg, Texture2D spnew)
                 {
                     // The static file name is set inside the load callback, before UploadFiles
                     // reads it.
                     filename = Client.Utils.ConfigSaveDir + "/head.jpg";
                     Canvas_Waiting.Show(false);
                     if (spnew == null)
                     {
                         LogUtils.Log("图片下载失败");
                         return;
                     }

                     byte[] data = spnew.EncodeToPNG();



                     // Hides this window through the manager, then pushes the new texture into
                     // each profile window that is currently open. Each lookup returns null when
                     // that window is not open.
                     UITakePhotoWindow daiyuewin = TSingleton<UIManager>.Singleton.GetWindow<UITakePhotoWindow>(UIWindowType.UI_TAKE_PHOTO_WINDOW);
                     if (daiyuewin != null)
                     {
                         daiyuewin.Hide();
                     }
                     UIMyInFoWindow infowin = TSingleton<UIManager>.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);
                     if (infowin != null)
                     {
                         infowin.SetHeadImg(spnew);
                     }
                     var mainwin = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                     if (mainwin != null)
                     {
                         if (mainwin.mUIMinePanel != null)
                         { mainwin.mUIMinePanel.SetHeadImg(spnew); }
                     }
                     UIRegisterInfoWindow registwin = TSingleton<UIManager>.Singleton.GetWindow<UIRegisterInfoWindow>(UIWindowType.UI_REGISTER_INFO_WINDOW);
                     if (registwin != null)
                     {
                         registwin.SetHeadImg(spnew);
                     }
                     // The upload response must be JSON with a "files" array. An empty array shows
                     // the failure toast. An empty first entry does nothing further.
                     Client.Utils.UploadFiles(data, "head.jpg", filename, (str) =>
                      {
                          Canvas_Waiting.Show(false);
                          Newtonsoft.Json.Linq.JObject data1 = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);

                          Newtonsoft.Json.Linq.JArray array = (Newtonsoft.Json.Linq.JArray)data1["files"];
                          if (array.Count > 0)
                          {
                              if (array[0].ToString() != "")
                              {

                                  // The profile update is sent as form text. For example, if
                                  // files[0] is "a.jpg", the body is
                                  // NewValues={"TouXiang":"a.jpg"}&StuId= followed by the student
                                  // ID.
                                  ResManager.Instance.SendURLData(URLS.URL_DengLu_XiuGaiZiLiao, "NewValues={\"TouXiang\":\"" + array[0].ToString() + "\"}&StuId=" + GameDataManager.Instance.GetDefsData().StudentID,
                                 (res) =>
                                 {
                                     // Success requires data[0].result to read exactly "True".
                                     // Only then is the uploaded name from files[0] stored as
                                     // StudentHeadImg.
                                     if (((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res))["data"][0]["result"].ToString() == "True")
                                     {
                                         Toast.Show("上传成功");
                                         DefsData games = GameDataManager.Instance.GetDefsData();
                                         path = path.Replace("\\", "/");
                                         int index = path.LastIndexOf("/") + 1;
                                         string fileName = path.Substring(index);
                                         games.StudentHeadImg = array[0].ToString();

                                     }
                                     else
                                     {
                                         Toast.Show("上传失败");
                                     }
                                 }, true);
                              }


                          }
                          else
                          {
                              Toast.Show("上传失败");
                          }
                      });


                 }, null);
                // Hiding is requested right after the load starts, not inside its callback.
                TSingleton<UIManager>.Singleton.HideWindows<UITakePhotoWindow>();
            }
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // Every show restarts the slide-in from -520 and closes any camera panel left open.
            PlayAction(1);
            bg3.gameObject.SetActive(false);
        }
        void OnClickPaiShe()
        {
            if (mode != 0)
                return;
            // The camera panel opens even when no camera exists. In that case only a log line
            // follows and there is no preview.
            bg3.gameObject.SetActive(true);
            if (WebCamTexture.devices.Length == 0)
            {
                LogUtils.Log("没有摄像头。");
                return;
            }


            // The axes are swapped. On a 1080×1920 portrait screen the preview becomes 1920 wide
            // and 1080 tall.
            camera.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);
            camera.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.width);
            // A running preview is stopped before a new texture replaces it, so only one camera
            // texture plays at a time.
            if (requestedWebCam != null)
            {
                if (requestedWebCam.isPlaying == true)
                    requestedWebCam.Stop();

            }

            // Requests a 480-high texture with the screen's aspect ratio. On 1080×1920 the width
            // is 480/1080×1920 ≈ 853.
            requestedWebCam = new WebCamTexture((int)(480f / Screen.width * Screen.height), 480);
            requestedWebCam.Play();
            camera.enabled = true;
            camera.texture = requestedWebCam;
        }
        void OnClickBack()
        {
            if (mode != 0)
                return;
            PlayAction(2);
        }
        void OnClickBack2()
        {
            // Closes only the camera panel. The bg2 panel stays in place.
            if (requestedWebCam != null)
            {
                requestedWebCam.Stop();
            }
            bg3.gameObject.SetActive(false);
        }
        void OnClickTake()
        {
            filename = Client.Utils.ConfigSaveDir + "/head.jpg";
            // Capture happens only while the preview is playing. The coroutine is hosted by
            // MethodManager because GetTexture deactivates this window's GameObject partway
            // through.
            if (requestedWebCam != null && requestedWebCam.isPlaying == true)
            {
                TSingleton<MethodManager>.Singleton.DoCoroutine(GetTexture());
            }
            else
            {
                LogUtils.Log("你照相机呢");
            }
        }
        //info图片
        IEnumerator GetTexturePicture()
        {
            // ReadPixels reads the current render target, so it must wait until the frame has
            // finished rendering. It copies a vertically centred square: on 1080×1920 that is a
            // 1080 square starting at y = 420.
            yield return new WaitForEndOfFrame();
            Texture2D t = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);
            t.ReadPixels(new UnityEngine.Rect(0, (Screen.height - Screen.width) / 2, Screen.width, Screen.width), 0, 0, true);
            t.Apply();
            byte[] data1 = t.EncodeToPNG();
            this.gameObject.SetActive(false);
            UISubmitHomeworkWindow subwin = TSingleton<UIManager>.Singleton.GetWindow<UISubmitHomeworkWindow>(UIWindowType.UI_SUBMIT_HOMEWORK_WINDOW);

            // This call needs requestedWebCam to be set.
            requestedWebCam.Stop();
        }

        //用户图片
        IEnumerator GetTexture()
        {
            // Waits for the finished frame before reading the screen. The captured area is the
            // same centred square that GetTexturePicture reads, width by width.
            yield return new WaitForEndOfFrame();

            Texture2D tex = new Texture2D(Screen.width, Screen.width, TextureFormat.RGB24, false);

            tex.ReadPixels(new UnityEngine.Rect(0, (Screen.height - Screen.width) / 2, Screen.width, Screen.width), 0, 0, true);

            tex.Apply();

            byte[] data1 = tex.EncodeToPNG();
            // The preview stops right after the grab, before the upload begins.
            requestedWebCam.Stop();

            this.gameObject.SetActive(false);
            // The same captured texture is shown in the open profile windows once the upload
            // callback runs. The response is then handled like the album path: "files" is checked,
            // and the profile URL is called with files[0].
            Client.Utils.UploadFiles(data1, "head.jpg", filename, (str) =>
            {
                UIMyInFoWindow infowind = TSingleton<UIManager>.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);
                if (infowind != null)
                {
                    LogUtils.Log("照片宽度：" + tex.width.ToString());
                    infowind.SetHeadImg(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero).texture);
                }
                UIRegisterInfoWindow registwin = TSingleton<UIManager>.Singleton.GetWindow<UIRegisterInfoWindow>(UIWindowType.UI_REGISTER_INFO_WINDOW);
                if (registwin != null)
                {
                    registwin.SetHeadImg(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero).texture);
                }
                LogUtils.Log("图片地址：" + str);
                Canvas_Waiting.Show(false);
                Newtonsoft.Json.Linq.JObject data2 = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(str);
                LogUtils.Log("上传返回数据：" + str);
                Newtonsoft.Json.Linq.JArray array = (Newtonsoft.Json.Linq.JArray)data2["files"];
                if (array.Count > 0)
                {
                    if (array[0].ToString() != "")
                    {
                        ResManager.Instance.SendURLData(URLS.URL_DengLu_XiuGaiZiLiao, "NewValues={\"TouXiang\":\"" + array[0].ToString() + "\"}&StuId=" + GameDataManager.Instance.GetDefsData().StudentID,
                            (res) =>
                            {
                                // As in EmitMessage, StudentHeadImg changes only when the server
                                // result is "True".
                                if (((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(res))["data"][0]["result"].ToString() == "True")
                                {
                                    Toast.Show("上传成功");
                                    DefsData games = GameDataManager.Instance.GetDefsData();
                                    str = str.Replace("\\", "/");
                                    int index = str.LastIndexOf("/") + 1;
                                    string fileName = str.Substring(index);
                                    games.StudentHeadImg = array[0].ToString();

                                }
                                else
                                {
                                    Toast.Show("上传失败");
                                }
                            }, true);
                    }


                }
                else
                {
                    Toast.Show("上传失败");
                }

            });

            // ToBack runs right after the upload starts, without waiting for its callback.
            ToBack();
        }
        void PlayAction(int m)
        {
            // Sets the start point and target of the slide. The x position is kept from the
            // current anchored position. Mode 1 moves from -520 up to 0, and mode 2 moves from 0
            // down to -520.
            mode = m;
            vec = bg2.GetComponent<RectTransform>().anchoredPosition;
            if (1 == mode)
            {
                to = 0;
                vec.y = -520;
            }
            else if (2 == mode)
            {
                vec.y = 0;
                to = -520;
            }
            bg2.GetComponent<RectTransform>().anchoredPosition = vec;
        }

        //截图函数
        Texture2D CaptureScreen(Camera came, Rect r)
        {
            // Renders the given camera once into a temporary RenderTexture the size of r, then
            // reads rect r from it into a new RGB24 texture. The camera target and the active
            // render texture are reset to null before the temporary texture is destroyed.
            RenderTexture rt = new RenderTexture((int)r.width, (int)r.height, 0);
            came.targetTexture = rt;
            came.Render();
            RenderTexture.active = rt;
            Texture2D screenShot = new Texture2D((int)r.width, (int)r.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(r, 0, 0);
            screenShot.Apply();
            came.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(rt);
            byte[] bytes = screenShot.EncodeToPNG();
            return screenShot;
        }

    }
}
