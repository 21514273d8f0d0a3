/*
 * Shows one course item offered for sale. SetContent stores the record, and UpdateUI loads its
 * cover and writes the name, teacher note, two prices and badges, plus a sold count kept per user
 * in UserPrefs. A click on the cover or on the buy button sends a request carrying a random
 * number. For the record whose Id is "5", the click also raises the stored sold count by that same
 * number, up to the limit. The click then opens a web page chosen by UrlType. Every method reads
 * mData and assumes SetContent has stored a non-null record.
 */
using System;
using System.Globalization;
using SolreLor;
using UnityEngine.UI;
using UnityEngine;

namespace ReadBook
{
    public class SellBookItem : WObject
    {
        /// <summary>
        /// The record passed to SetContent. It stays null until then, and every other method reads
        /// it.
        /// </summary>
        private MessageData.ReqMainBannerJsonTypes.Guanggao mData;
        /// <summary>
        /// 封面图标
        /// </summary>
        private RawImage rawimage_RawImage;
        /// <summary>
        /// 课本封面
        /// </summary>
        private RawImage rawimage_bookvecode;
        /// <summary>
        /// 体验课
        /// </summary>
        private Image image_Experience;
        /// <summary>
        /// 体验课文本
        /// </summary>
        private Text text_ExperienceText;
        /// <summary>
        /// 公开课
        /// </summary>
        private Image image_OpenLesson;
        /// <summary>
        /// 公开课文本
        /// </summary>
        private Text text_OpenLessonText;
        /// <summary>
        /// 标题
        /// </summary>
        private Text text_BookName;
        /// <summary>
        /// 老师简介
        /// </summary>
        private Text text_TecherName;

        /// <summary>
        /// Current selling price, filled from NowPrice using the PresentPrice template.
        /// </summary>
        private Text text_Price;
        /// <summary>
        /// 原价
        /// </summary>
        private Text text_OriginalPrice;
        private Image image_Image;
        private Text text_IDPrice;
        private Text text_VipPrice;
        /// <summary>
        ///  新课推荐
        /// </summary>
        private Text text_titlebgNew;
        private Image image_bgNew;
        private Text text_Text;
        private Text text_titleHot;
        private Image image_bgHot;
        private Text text_Text21;
        private Image image_qianshu;
        /// <summary>
        ///  千册
        /// </summary>
        private Text text_qishu;
        /// <summary>
        /// 报名按钮
        /// </summary>
        private UIButtonExtension uibuttonextension_bg;

        /// <summary>
        /// 限量购买提示
        /// </summary>
        private GameObject tempText;
        /// <summary>
        /// 已购买
        /// </summary>
        Text QuantitySold;

        /// <summary>
        /// 点击购买
        /// </summary>
        UIButtonExtension mBookBtn;
        /// <summary>
        /// 价格UI
        /// </summary>
        private GameObject PriceObject;
        /// <summary>
        /// 代售最大数量
        /// </summary>
        int MaxNum;
        /// <summary>
        /// 已经卖了的
        /// </summary>
        int BookSold;
        /// <summary>
        /// 显示的价格
        /// </summary>
        private const string PresentPrice = "<color=#FF4B45><size=26>￥</size></color><color=#FF4B45><size=36>{0}</size></color>";
        /// <summary>
        /// 实际出售上架价格
        /// </summary>
        private const string ActualPrice = "<color=#999999><size=22>￥</size></color><color=#999999><size=22>{0}</size></color>";

        /// <summary>
        /// Every path below must exist in the prefab, because each Find result is used without a
        /// null check.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            rawimage_RawImage = transform.Find("booktitle/bg/bookImage").GetComponent<RawImage>();
            rawimage_bookvecode = transform.Find("booktitle/bg/bookImage").GetComponent<RawImage>();
            uibuttonextension_bg = transform.Find("booktitle/bg").GetComponent<UIButtonExtension>();
            image_Experience = transform.Find("Content/RawImage/bookvecode/Experience").GetComponent<Image>();
            text_ExperienceText = transform.Find("Content/RawImage/bookvecode/Experience/ExperienceText").GetComponent<Text>();
            image_OpenLesson = transform.Find("Content/RawImage/bookvecode/OpenLesson").GetComponent<Image>();
            text_OpenLessonText = transform.Find("Content/RawImage/bookvecode/OpenLesson/OpenLessonText").GetComponent<Text>();
            text_BookName = transform.Find("BookIcon/titlebgNew/booknameParent/BookName").GetComponent<Text>();
            text_TecherName = transform.Find("Content/teacherbg/TecherName").GetComponent<Text>();
            PriceObject = transform.Find("Content/PriceObject").gameObject;
            mBookBtn = transform.Find("BookBtn").GetComponent<UIButtonExtension>();
            tempText = transform.Find("Content/PriceObject/Text").gameObject;
            // tempText and QuantitySold refer to the same "Content/PriceObject/Text" object, so
            // hiding tempText also hides the sold-count text.
            QuantitySold = transform.Find("Content/PriceObject/Text").GetComponent<Text>();
            text_Price = transform.Find("Content/PriceObject/PriceNumber").GetComponent<Text>();
            // The original price and its Image are found as children of the price text, so these
            // three objects must stay nested in that order.
            text_OriginalPrice = text_Price.transform.Find("OriginalNumber").GetComponent<Text>();
            image_Image = text_OriginalPrice.transform.Find("Image").GetComponent<Image>();
            text_IDPrice = transform.Find("IDPrice").GetComponent<Text>();
            text_VipPrice = transform.Find("VipPrice").GetComponent<Text>();
            text_titlebgNew = transform.Find("BookIcon/titlebgNew").GetComponent<Text>();
            image_bgNew = transform.Find("BookIcon/titlebgNew/bgNew").GetComponent<Image>();
            text_Text = transform.Find("BookIcon/titlebgNew/bgNew/Text").GetComponent<Text>();
            text_titleHot = transform.Find("titleHot").GetComponent<Text>();
            image_bgHot = transform.Find("titleHot/bgHot").GetComponent<Image>();
            text_Text21 = transform.Find("titleHot/bgHot/Text").GetComponent<Text>();
            image_qianshu = transform.Find("qianshu").GetComponent<Image>();
            text_qishu = transform.Find("qianshu/qishu").GetComponent<Text>();

            // The whole price block is hidden in review mode here at setup, and UpdateUI checks
            // the flag again.
            PriceObject.SetActive(!HotFixGlobal.IsIOSReview);
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            // The cover background and the separate buy button both call the same OnClick.
            uibuttonextension_bg.onClick.AddListener(OnClick);
            mBookBtn.onClick.AddListener(OnClick);
        }


        public void SetContent(MessageData.ReqMainBannerJsonTypes.Guanggao data) {
            mData = data;

            // Null data only clears mData and leaves the widgets showing the previous item.
            if (mData == null) {
                return;
            }

            UpdateUI();
        }

        void UpdateUI() {
            // Recommended items are those whose Position equals the numeric value of
            // TagEnum.RECOMMEND written as a string. They load BannerImg, and all other items load
            // ImageURL. Either image goes into the same RawImage when its load finishes.
            if (mData.Position == ((int)TagEnum.RECOMMEND).ToString())
            {
                ResManager.Instance.LoadPicture(Utils.GetImageURL(mData.BannerImg), (string str, Texture2D SetSprite) =>
                {
                    this.rawimage_bookvecode.texture = SetSprite;
                }, null);
            }
            else
            {
                ResManager.Instance.LoadPicture(Utils.GetImageURL(mData.ImageURL), (string str, Texture2D SetSprite) =>
                {
                    this.rawimage_bookvecode.texture = SetSprite;
                }, null);
            }

            text_BookName.text = mData.CourseName;

            if (HotFixGlobal.IsIOSReview && PriceObject != null)
            {
                PriceObject.gameObject.SetActive(false);
            }

            LogUtils.LogWarning("mData.IOSPrice::" + mData.IOSPrice);
            float IOSPrice;
            // Each price string is parsed with the invariant culture, so "19.90" reads as 19.9
            // whatever the device locale; a missing or unparsable value becomes 0. The "G" format
            // then yields "19.9", which is passed to Utils.ReservedDecimal to produce the
            // displayed text.
            float.TryParse(mData.IOSPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out IOSPrice);
            string price = IOSPrice.ToString("G");

            float SourcePrice;
            float.TryParse(mData.SourcePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out SourcePrice);
            string originalPrice = SourcePrice.ToString("G");

            float NowPrice;
            float.TryParse(mData.NowPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out NowPrice);
            string nowPrice = NowPrice.ToString("G");

            // The formatted number is placed into a rich-text template that colors and sizes the
            // currency sign and the amount separately.
            text_Price.text = string.Format(PresentPrice, Utils.ReservedDecimal(nowPrice.ToString()));
            text_OriginalPrice.text = string.Format(ActualPrice, Utils.ReservedDecimal(originalPrice.ToString()));
            text_Price.text = string.Format(PresentPrice, Utils.ReservedDecimal(nowPrice.ToString()));
            text_OriginalPrice.text = string.Format(ActualPrice, Utils.ReservedDecimal(originalPrice.ToString()));

            // The teacher line shows CourseNote.
            text_TecherName.text = mData.CourseNote;

            // Both title badges start hidden here, and only titlebgNew is turned back on below,
            // whichever branch runs.
            text_titlebgNew.transform.gameObject.SetActive(false);
            text_titleHot.transform.gameObject.SetActive(false);
            text_OpenLessonText.text = mData.Note1;
            text_ExperienceText.text = mData.Note2;

            // For a recommended item, the title goes into titlebgNew and the shared limited-sale
            // text is shown.
            if (mData.Position == ((int)TagEnum.RECOMMEND).ToString()) {

                this.text_titlebgNew.transform.gameObject.SetActive(true);
                this.text_titlebgNew.text = mData.Title;

                if (tempText != null)
                {
                    tempText.SetActive(true);
                }
            }
            else
            {
                // The sold count is stored per last user id and is seeded from the server's Sold
                // value only while the stored value is empty. After that the stored value wins, so
                // later server values never replace it.
                if(string.IsNullOrEmpty(UserPrefs.Current(SystemPrefs.Current().lastUserId).BookSold))
                {
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).BookSold = mData.Sold;
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
                }

                // Example: MaxNum "100" and a stored BookSold of "37" fill the two placeholders
                // with 100 and 37.
                QuantitySold.text = String.Format("限售{0}  已售{1}", mData.MaxNum, UserPrefs.Current(SystemPrefs.Current().lastUserId).BookSold);

                // When the server reports "0" sold, the shared text object is hidden, and the sold
                // count disappears with it.
                if (mData.Sold == "0")
                {
                    tempText.SetActive(false);
                }

                this.text_titlebgNew.transform.gameObject.SetActive(true);
                this.text_titlebgNew.text = mData.Title;

                // For non-recommended items the original price text is hidden.
                if (mData.Position != ((int)TagEnum.RECOMMEND).ToString())
                {
                    this.text_OriginalPrice.gameObject.SetActive(false);
                }
            }

            // A GuangGaoType of "0" or one with no text hides the corner badge; any other value
            // shows it.
            if (mData.GuangGaoType == "0" || mData.GuangGaoType.Equals(""))
            {
                image_bgNew.transform.gameObject.SetActive(false);

                return;
            }

            image_bgNew.transform.gameObject.SetActive(true);
        }

        /// <summary>
        /// 点击
        /// </summary>
        void OnClick() {
            if (mData == null)
            {
                return;
            }

            // Random.Range with int bounds excludes the upper bound, so this yields 1 to 9. The
            // same number is sent with the request and used for the sold-count increase below.
            int random = UnityEngine.Random.Range(1, 10);
            // The callback is empty, so the page opens without waiting for this request to finish.
            CommonReqUtil.ReqGetPeople("0", mData.Id, random.ToString(), () =>
             {

             });

            // Only the record whose Id is "5" changes the stored sold count.
            if (mData.Id == "5")
            {
                // If either value fails to parse, the stored count stays as it is, but it is still
                // saved and redisplayed below.
                if (int.TryParse(UserPrefs.Current(SystemPrefs.Current().lastUserId).BookSold, out BookSold))
                {
                    if (int.TryParse(mData.MaxNum, out MaxNum))
                    {
                        // Once the count equals the limit it stops changing. Example: sold 95,
                        // limit 100 and random 7 give 102, which exceeds 100, so the count becomes
                        // 100; with random 3 the count becomes 98. A count already above the limit
                        // is clamped down to it on the next click.
                        if (BookSold != MaxNum)
                        {
                            if (BookSold + random > MaxNum)
                            {
                                BookSold = MaxNum;
                            }
                            else
                            {
                                BookSold = BookSold + random;
                            }

                            UserPrefs.Current(SystemPrefs.Current().lastUserId).BookSold = BookSold.ToString();
                        }
                    }
                }

                // The save runs whether or not the count changed, so it always writes the current
                // prefs for the last user id.
                UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();

                QuantitySold.text = String.Format("限售{0}  已售{1}", mData.MaxNum, UserPrefs.Current(SystemPrefs.Current().lastUserId).BookSold);
            }

            if (mData != null)
            {
                GetJumpPage(mData.UrlType);
            }
        }


        void GetJumpPage(string bannerType)
        {
            int sType;
            // A missing or non-numeric UrlType leaves sType at 0. Any value that matches no listed
            // case takes the default path and opens the web page the same way as WEB.
            int.TryParse(bannerType, out sType);

            switch ((BANNERTYPE)sType)
            {
                case BANNERTYPE.MINPARM:
                    ShareManeger.OpenMiniProgram(mData.AppId, mData.AppUrl, 0);

                    break;
                case BANNERTYPE.WEB:
                    // Unlike the banner, this item ignores AppUrl for web pages; the page address
                    // comes from the item id alone.
                    OpenWeb(mData.Id);

                    break;

                case BANNERTYPE.APP:
                    //没有APP
                    break;

                default:
                    OpenWeb(mData.Id);
                    break;

            }
        }

        //打开网页
        void OpenWeb(string id)
        {
            // In review mode the address is built from URLS.GGIDURL and the id, and the page opens
            // in WebUrlPanel.
            if (HotFixGlobal.IsIOSReview)
            {
                LogUtils.Log("experienceBtnEvent  id = " + id);
                string url = StringUtils.LinkText(URLS.GGIDURL, id);

                WebUrlParam param = new WebUrlParam();
                param.WebUrl = url;
                param.Id = mData.Id;
                param.ShowPrice = mData.SourcePrice;
                param.GGId = mData.Id;
                param.WEBTYPE = WEBTYPE.MAINCOURES;
                param.VideoUrl = mData.ShiTingUrl;
                param.TruePrice = mData.NowPrice;
                param.ProdectID = mData.IOSGoodsId;
                param.CoureName = mData.CourseName;
                TSingleton<UIManager>.Singleton.ShowWindow<WebUrlPanel>(UIWindowType.UI_WEB_URL_PANEL, param);
            }
            else
            {
                // Otherwise URLS.PAYPANARM is filled with the last user id, an empty second value,
                // the id and the native Token. StringUtils.LinkText joins the result to
                // URLS.DATEILURLV2, and the page opens in WebDetailPanel, which also receives
                // SalesWay.
                string url = StringUtils.LinkText(URLS.DATEILURLV2,
                          string.Format(URLS.PAYPANARM, SystemPrefs.Current().lastUserId, "", id, TSingleton<Native>.Singleton.Token));

                LogUtils.Log("mData.CourseName = " + mData.CourseName);
                WebUrlParam param = new WebUrlParam();
                param.WebUrl = url;
                param.Id = mData.Id;
                param.GGId = mData.Id;
                // ShowPrice carries SourcePrice and TruePrice carries NowPrice. These are the same
                // raw strings that UpdateUI parses for display, passed on unparsed.
                param.ShowPrice = mData.SourcePrice;
                param.WEBTYPE = WEBTYPE.MAINCOURES;
                param.VideoUrl = mData.ShiTingUrl;
                param.TruePrice = mData.NowPrice;
                param.ProdectID = mData.IOSGoodsId;
                param.CoureName =mData.CourseName;
                param.SalesWay = mData.SalesWay;

                TSingleton<UIManager>.Singleton.ShowWindow<WebDetailPanel>(UIWindowType.UI_WEB_DETAIL_PANEL, param);
            }
        }
    }
}
