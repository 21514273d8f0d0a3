/*
 * Shows one banner entry. SetContent stores the banner record and starts an image load that fills
 * the RawImage. A click on the attached UIButtonExtension reads the record's UrlType and either
 * opens a mini program or opens a web panel. A click before SetContent, or after SetContent was
 * given null, does nothing.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class BannerItem : WObject
    {
        private MessageData.ReqMainBannerJsonTypes.Guanggao mData;
        private RawImage mRawIamge;
        private UIButtonExtension mUIButton;

        protected override void InitUI()
        {
            base.InitUI();
            // The RawImage child and the button on this object are looked up once. The click
            // listener is added here, so each call to InitUI adds one more listener.
            mRawIamge = transform.Find("RawImage").GetComponent<RawImage>();
            mUIButton = this.transform.GetComponent<UIButtonExtension>();
            mUIButton.onClick.AddListener(OnClick);
        }

        public void SetContent(MessageData.ReqMainBannerJsonTypes.Guanggao data)
        {
            mData = data;

            // With null data the previous texture stays on screen, because nothing is cleared.
            if (mData != null)
            {
                // The load is asynchronous: the callback sets the texture when the image arrives,
                // and a failure only writes a log line.
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(mData.ImageURL),
                    (string u, Texture2D texture) =>
                    {
                        mRawIamge.texture = texture;
                    },
                    null,
                   result => { LogUtils.Log("下载图片失败 " + result); });
            }
        }

        void OnClick()
        {
            if (mData == null)
            {
                return;
            }

            GetJumpPage(mData.UrlType);
        }

        void GetJumpPage(string bannerType)
        {
            int sType;
            // A missing or non-numeric UrlType leaves sType at 0. Any value that matches no listed
            // case takes the default path, which opens the web page the same way as WEB.
            int.TryParse(bannerType, out sType);

            switch ((BANNERTYPE)sType)
            {
                case BANNERTYPE.MINPARM:
                    ShareManeger.OpenMiniProgram(mData.AppId, mData.AppUrl, 0);
                    break;

                case BANNERTYPE.WEB:
                    OpenWeb(mData.Id, mData.AppUrl);
                    break;

                case BANNERTYPE.APP:
                    //没有APP
                    break;

                default:
                    OpenWeb(mData.Id, mData.AppUrl);
                    break;

            }
        }

        //打开网页
        public void OpenWeb(string id, string h5Url)
        {
            // A non-empty h5Url is opened as given. Otherwise the address is built from
            // URLS.GGIDURL and the id. Both paths read mData, so SetContent must already have
            // stored a non-null record.
            if (!string.IsNullOrEmpty(h5Url))
            {
                WebUrlParam param = new WebUrlParam();
                param.WebUrl = h5Url;
                param.Id = id;
                param.VideoUrl = mData.ShiTingUrl;
                param.WEBTYPE = WEBTYPE.BANNER;
                param.ProdectID = mData.IOSGoodsId;
                param.CoureName = mData.CourseName;
                TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>(UIWindowType.UI_WEB_URL_PANEL, param);
                return;
            }
            string url = StringUtils.LinkText(URLS.GGIDURL, id);
            WebUrlParam paramTmp = new WebUrlParam();
            paramTmp.WebUrl = url;
            paramTmp.Id = id;
            paramTmp.VideoUrl = mData.ShiTingUrl;
            paramTmp.WEBTYPE = WEBTYPE.BANNER;
            paramTmp.ProdectID = mData.IOSGoodsId;
            paramTmp.CoureName = mData.CourseName;
            TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>(UIWindowType.UI_WEB_URL_PANEL, paramTmp);
        }
    }
}
