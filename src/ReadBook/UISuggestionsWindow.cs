/*
 * Collects a feedback message, whose remaining-character label counts down from 200, and up to
 * three photos, one per ImagePanel slot. Tapping a slot checks camera and storage permissions and
 * lets the user pick a photo. The photo is re-encoded as JPEG and uploaded, the server's file name
 * is kept in mFileNames for that slot, and the uploaded image is shown there. Send submits the
 * text with the three file names, using empty strings for unused slots, and confirming the thanks
 * dialog closes the window. AfterShow clears the text, images and file names each time the window
 * opens.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    class UISuggestionsWindow : SolreLor.WWindow
    {
        InputField mInputField_Suggestions;
        Text mTextReamin;

        const int mTextMax = 200;

        Button mButton_Send;

        Transform mTwo_Suggestions;
        Button mButton_Close;
        Button mBtn_Back;


        /// <summary>
        /// Holds the server file name per photo slot, indexed by the ImagePanel child index (0..2).
        /// </summary>
        string[] mFileNames;
        /// <summary>
        /// Slot the current photo pick targets. It is -1 when no pick is in progress; an upload
        /// keeps the slot it started for.
        /// </summary>
        int PictureIndex;

        Transform mImagePanel;
        RawImage PicPictureOne;
        RawImage PicPictureTwo;
        RawImage PicPictureThere;

        /// <summary>
        /// 第1张图片地址
        /// </summary>
        string mPictureUrl;
        /// <summary>
        /// 第2张图片地址
        /// </summary>
        string mPictureUrlOne;
        /// <summary>
        /// 第3张图片地址
        /// </summary>
        string mPictureUrlTwo;

        protected override void InitUI()
        {
            base.InitUI();

            // Asks for camera, then storage read, then storage write permission; each request runs
            // only after the previous one is granted, and a denial shows its toast and stops the
            // chain. Granting all three does nothing more; OnUpload checks them again on each tap.
            SolreLor.TSingleton<SolreLor.PermissionManager>.Singleton.ReqPermiss("android.permission.CAMERA",
                () => SolreLor.TSingleton<SolreLor.PermissionManager>.Singleton.ReqPermiss("android.permission.READ_EXTERNAL_STORAGE",
                () => SolreLor.TSingleton<SolreLor.PermissionManager>.Singleton.ReqPermiss("android.permission.WRITE_EXTERNAL_STORAGE",
                () =>
                {
                },
                () => SolreLor.Toast.Show("当前没有相册写入权限,请设置")),
                () => SolreLor.Toast.Show("当前没有相册读取权限,请设置")),
                () => SolreLor.Toast.Show("当前没有相机权限,请设置"));
            mInputField_Suggestions = transform.Find("Sugesstion/InputField_Suggestions").GetComponent<InputField>();
            mTextReamin = mInputField_Suggestions.transform.Find("Textremain").GetComponent<Text>();


            mButton_Send = transform.Find("Sugesstion/Send/SendSucess").GetComponent<Button>();
            mButton_Send.gameObject.SetActive(false);

            mTwo_Suggestions = transform.Find("Two_Suggestions");
            mButton_Close = mTwo_Suggestions.Find("Back/Button_Close").GetComponent<Button>();
            mBtn_Back = transform.Find("top/btn_Back").GetComponent<Button>();

            //图片
            mImagePanel = transform.Find("Sugesstion/ImagePanel");
            // These inner Picture images are placeholders; SetIMG turns off the one for a slot
            // once a photo is shown on that slot's own RawImage.
            PicPictureOne = mImagePanel.Find("pic1/Picture").GetComponent<RawImage>();
            PicPictureTwo = mImagePanel.Find("pic2/Picture").GetComponent<RawImage>();
            PicPictureThere = mImagePanel.Find("pic3/Picture").GetComponent<RawImage>();
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // Reset on every show so a reopened window starts with no pending pick, no text and no
            // photos.
            PictureIndex = -1;
            mTwo_Suggestions.gameObject.SetActive(false);
            mInputField_Suggestions.text = null;
            mTextReamin.text = "可输" + mTextMax.ToString();

            //图片
            PicPictureOne.enabled = true;
            PicPictureTwo.enabled = true;
            PicPictureThere.enabled = true;
            // Clears the uploaded photos from each slot's own RawImage; the placeholders were
            // re-enabled just above.
            for (int i = 0; i < mImagePanel.childCount; i++)
            {
                mImagePanel.GetChild(i).GetComponent<RawImage>().texture = null;
            }
            // A fresh array drops the file names from the last visit; unfilled slots stay null
            // until OnSendClick turns them into empty strings.
            mFileNames = new string[3];
            mPictureUrl = "";
            mPictureUrlOne = "";
            mPictureUrlTwo = "";
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBtn_Back.onClick.AddListener(OnCloseClick);
            mButton_Close.onClick.AddListener(OnCloseClick);
            mButton_Send.onClick.AddListener(OnSendClick);

            mInputField_Suggestions.onValueChanged.AddListener(OnValueChange);

            //图片
            for (int i = 0; i < mImagePanel.childCount; i++)
            {
                Button button = mImagePanel.GetChild(i).GetComponent<Button>();
                // Copying i gives each lambda its own slot; capturing the loop variable would make
                // every button pass childCount, its value after the loop.
                int index = i;
                button.onClick.AddListener(() => OnUpload(index));
            }
        }

        void OnValueChange(string arg0)
        {
            // Remaining count is 200 minus the current length: 35 characters give 165, and 210
            // give -10. The send button is switched on only here and is hidden again after a sent
            // message is confirmed.
            int NumbectorStr = mTextMax - mInputField_Suggestions.text.Length;
            mTextReamin.text = "可输" + NumbectorStr.ToString();
            if (mInputField_Suggestions.text.Length > 0)
            {
                mButton_Send.gameObject.SetActive(true);
            }
        }
        public void OnUpload(int index)
        {
            // Editing in the native picker is turned off before any permission check.
            SolreLor.TSingleton<SolreLor.Native>.Singleton.SetPhotoAllowEdting(false);

            //权限判断
            if (!SolreLor.TSingleton<SolreLor.PermissionManager>.Singleton.HasAuth("android.permission.CAMERA"))
            {
                SolreLor.Toast.Show("当前没有相机权限,请设置");
                return;
            }
            if (!SolreLor.TSingleton<SolreLor.PermissionManager>.Singleton.HasAuth("android.permission.READ_EXTERNAL_STORAGE"))
            {
                SolreLor.Toast.Show("当前没有相册读取权限,请设置");
                return;
            }
            if (!SolreLor.TSingleton<SolreLor.PermissionManager>.Singleton.HasAuth("android.permission.WRITE_EXTERNAL_STORAGE"))
            {
                SolreLor.Toast.Show("当前没有相册写入权限,请设置");
                return;
            }

            // Must be set before SeletePhoto; DownLoaderFile takes the slot from it when the pick
            // returns.
            PictureIndex = index;
            SolreLor.TSingleton<SolreLor.Native>.Singleton.SeletePhoto((strArr) =>
            {
                //获取之后打开上传操作

                string localPath = strArr[0];

                // Only the first picked path is used, and any file already at DownLoaderTools'
                // local path for it is deleted before DownLoaderFile loads that path.
                string fileLocalPath = SolreLor.DownLoaderTools.GetlocalPath(localPath);
                if (File.Exists(fileLocalPath))
                {
                    FileUtils.FileDelete(fileLocalPath);
                }

                DownLoaderFile(localPath);

            }, (code) =>
            {
                //fail
            });
        }

        public void DownLoaderFile(string localPath)
        {
            // Every callback below writes to this copy rather than to the field.
            int slot = PictureIndex;
            SolreLor.NetLoader.ShowNow();
            SolreLor.DownLoaderTools.Create<SolreLor.FileDownLoader>()
                .DownLoad(localPath,
                (name, bytes) =>
                {
                    // LoadImage replaces the 2x2 size with the picture's real size; the pixels are
                    // re-encoded as JPEG for the upload, and the texture is destroyed once the
                    // server answers.
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                    SolreLor.TSingleton<FileTools>.Singleton.UploadFiles(URLS.URL_17UploadFile, tex.EncodeToJPG(), localPath, (res) =>
                    {
                        UnityEngine.Object.DestroyImmediate(tex);
                        if (string.IsNullOrEmpty(res))
                        {
                            SolreLor.NetLoader.HideNow();
                            return;
                        }

                        // An empty or null response only hides the loader, and the slot keeps
                        // whatever file name it had before.
                        JObject resObj = (JObject)JsonConvert.DeserializeObject(res);
                        if (resObj == null)
                        {
                            SolreLor.NetLoader.HideNow();
                            return;
                        }

                        JArray jaa = resObj["files"] as JArray;
                        if (jaa != null && jaa.Count > 0)
                        {
                            // The first entry of files is stored as this slot's name and is also
                            // the location passed below to show the uploaded image.
                            mFileNames[slot] = jaa[0].ToString();
                        }
                        SolreLor.NetLoader.HideNow();
                        if (jaa == null || jaa.Count == 0)
                        {
                            return;
                        }

                        SolreLor.TSingleton<SolreLor.RTexture>.Singleton.LoadImgDownLoadOrLocal(jaa[0].ToString(), (url, texture) =>
                        {
                            SetIMG(texture, slot);
                            SolreLor.NetLoader.HideNow();
                        }, null, (des) =>
                        {
                            SolreLor.NetLoader.HideNow();
                            UnityEngine.Object.DestroyImmediate(tex);
                        });
                        SolreLor.NetLoader.HideNow();
                    }, () =>
                    {
                        SolreLor.Toast.Show("上传失败");
                        SolreLor.NetLoader.HideNow();
                    }, (pro) =>
                    {
                        //progree
                    });
                },
                null,
                (des) => SolreLor.NetLoader.HideNow());
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="texture"></param>
        void SetIMG(Texture texture, int slot)
        {
            // The photo goes on the slot child's own RawImage, and the matching inner placeholder
            // for slots 0 to 2 is turned off.
            if (mImagePanel.GetChild(slot) != null)
            {
                mImagePanel.GetChild(slot).GetComponent<RawImage>().texture = texture;
            }
            if (slot == 0)
            {
                PicPictureOne.enabled = false;
            }
            if (slot == 1)
            {
                PicPictureTwo.enabled = false;
            }
            if (slot == 2)
            {
                PicPictureThere.enabled = false;
            }
        }

        void OnSendClick()
        {

            // Slots 0, 1 and 2 map to the first, second and third picture fields; null or blank
            // names become empty strings, so the request gets three string values.
            for (int i = 0; i < mFileNames.Length; i++)
            {
                if (i == 0)
                {
                    mPictureUrl = mFileNames[i];
                }
                if (i == 1)
                {
                    mPictureUrlOne = mFileNames[i];
                }
                if (i == 2)
                {
                    mPictureUrlTwo = mFileNames[i];
                }
            }

            if (string.IsNullOrWhiteSpace(mPictureUrl))
            {
                mPictureUrl = "";
            }
            if (string.IsNullOrWhiteSpace(mPictureUrlOne))
            {
                mPictureUrlOne = "";
            }
            if (string.IsNullOrWhiteSpace(mPictureUrlTwo))
            {
                mPictureUrlTwo = "";
            }

            // Sends the current user ID, the text and the three names; the callback given here
            // shows the thanks dialog, and its confirm closes the window and hides the send
            // button.
            CommonReqUtil.ReqGetLeaveMessage(SystemPrefs.Current().lastUserId, mInputField_Suggestions.text, mPictureUrl, mPictureUrlOne, mPictureUrlTwo, () =>
            {
                SolreLor.DialogBox.Show(SolreLor.DIALOG_BOTTON_TYPE.CONFIRM,
                    (type, param) =>
                    {
                        if (type == SolreLor.DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            ToBack();
                            mButton_Send.gameObject.SetActive(false);
                        }
                    },
                    "系统提示", "谢谢，我们已收到您宝贵的意见！", "确定");
            });
        }

        void OnCloseClick()
        {
            // Clears the pending slot on close. An upload already in flight still finishes into
            // its own slot; the next opening clears only what finished before it.
            PictureIndex = -1;
            ToBack();
        }
    }
}
