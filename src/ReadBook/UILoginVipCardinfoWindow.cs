/*
 * Shows a membership-card info panel whose label is filled in with a card validity time. Both the
 * back and the close button hide the QR code window, if one is found, and then return to the
 * previous window.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UILoginVipCardinfoWindow : WWindow
    {
        public const string PrefabName = "Canvas_loginVipCardinfo";

        //绑定会员卡的 输出内容
        private Text textBindInfo;
        string sinfo;

        protected override void InitUI()
        {
            base.InitUI();

            CanvasManager.FindGameObj<Button>(this.transform, "btn_back").onClick.AddListener(this.OnReturn);
            CanvasManager.FindGameObj<Button>(this.transform, "btn_close").onClick.AddListener(this.OnReturn);
        }

        //VipCardValidTime
        public void OnRefresh(string vipValidTime)
        {
            // The label's current text is the format template, so a {0} in it is replaced by
            // vipValidTime.
            textBindInfo = CanvasManager.FindGameObj<Text>(transform, "textBindInfo");
            sinfo = textBindInfo.text;
            textBindInfo.text = "";
            textBindInfo.text = string.Format(sinfo, vipValidTime);
        }

        private void OnReturn()
        {
            UIQRCodeWindow qrCodeWindow = TSingleton<UIManager>.Singleton.GetWindow<UIQRCodeWindow>(UIWindowType.UI_QRCODE_WINDOW);
            if (qrCodeWindow != null)
            {
                qrCodeWindow.Hide();
            }
            this.ToBack();
        }
    }
}
