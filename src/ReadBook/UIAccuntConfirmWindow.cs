/*
 * Confirmation window. On InitUI it asks the RTexture singleton to download or load two remote
 * images and places each one in its own RawImage when it arrives. A failed load is only logged.
 * BtnLogin opens UIMPDestryWindow and then closes this window with ToBack. The top back button
 * only calls ToBack.
 */
using UnityEngine.UI;
using UnityEngine;
using SolreLor;
using UnityEngine.EventSystems;

namespace ReadBook
{
    public class UIAccuntConfirmWindow : WWindow
    {
        private Button button_btn_Back;
        private RawImage rawimage_RawImage1;
        private RawImage rawimage_RawImage2;
        private UIButtonExtension uibuttonextension_BtnLogin;
        protected override void InitUI()
        {
            base.InitUI();
            button_btn_Back = transform.Find("top/btn_Back").GetComponent<Button>();
            rawimage_RawImage1 = transform.Find("Parent/ScrollView/Viewport/Content/RawImage1").GetComponent<RawImage>();
            rawimage_RawImage2 = transform.Find("Parent/ScrollView/Viewport/Content/RawImage2").GetComponent<RawImage>();
            uibuttonextension_BtnLogin = transform.Find("Parent/BtnLogin").GetComponent<UIButtonExtension>();
            // Loading is asynchronous, so the texture is set in the callback when it arrives;
            // until then, or after a failure, the RawImage keeps its prefab texture.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal("https://images.example/zximg/zx1.png", (u, texture) =>
            {
                this.rawimage_RawImage1.texture = texture;
            }, null, (result) =>
            {
                LogUtils.Log("下载图片失败 " + result);
            });
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal("https://images.example/zximg/zx2.png", (u, texture) =>
             {
                 this.rawimage_RawImage2.texture = texture;
             }, null, (result) =>
             {
                 LogUtils.Log("下载图片失败 " + result);
             });
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            button_btn_Back.onClick.AddListener(Onbtn_BackClicked);
            // BtnLogin is the button that moves on to UIMPDestryWindow.
            uibuttonextension_BtnLogin.onClick.AddListener(OnDestroyClick);
        }
        void Onbtn_BackClicked()
        {
            ToBack();
        }

        void OnDestroyClick()
        {
            // The next window is shown before ToBack runs on this one.
            TSingleton<UIManager>.Singleton.ShowWindow<UIMPDestryWindow>(UIWindowType.UI_MPDESTRY_WINDOW);
            ToBack();
            
        }
        protected override void AfterShow()
        {
            base.AfterShow();
        }
    }

}
