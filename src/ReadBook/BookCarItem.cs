/*
 * Renders one row of the buy-cart list: a book's name, study count, cover image and a tag for each
 * grade, plus a toggle that puts the book into or out of the shared buy list held by GameData.
 * InitUI caches child widgets by path and hides the mask, count, price and tag template, and
 * AddEvent then wires the toggle. The owning window calls SetContent each time it binds a row.
 * That call destroys the tags cloned for the previous book, and UpdateMyUI then rebuilds them.
 * After every toggle change the window's callback runs so it can recount the cart.
 */
using SolreLor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEventListener = SolreLor.UnityEventListener;

namespace ReadBook
{
    public class BookCarItem : WObject
    {
        //公共颜色        
        const string PRICE = "<color=#FF4B45><size=26>￥</size></color><color=#FF4B45><size=36>{0}</size></color>";

        Toggle mToggle;
        Text text_bookName;
        RawImage rawimage_headimg;
        Image image_mask;
        Text text_textNum;
        Text text_textPrice;
        Text text_BookNum;
        GameObject flowlayoutgroup_Panel;
        Image image_oragen;
        Text text_Text;
        GameObject image_bule;
        Text text_Text14;

        /// <summary>
        /// The book this row is bound to; SetContent replaces it, and the cover-download callback
        /// compares against it to drop late results.
        /// </summary>
        MessageData.OptionalBookInfo mBookInfoData;
        /// <summary>
        /// Supplied by the owning window and run after each toggle change, once the shared buy list
        /// has been updated.
        /// </summary>
        Action mAddPriceCallBack;
        UIBuyCarWindow mUIBuyCarWindow;
        protected override void InitUI()
        {
            base.InitUI();
            mToggle = transform.GetComponent<Toggle>();
            text_bookName = transform.Find("bookName").GetComponent<Text>();
            rawimage_headimg = transform.Find("headimg").GetComponent<RawImage>();
            image_mask = transform.Find("headimg/mask").GetComponent<Image>();
            image_mask.gameObject.SetActive(false);
            text_textNum = transform.Find("textNum").GetComponent<Text>();
            text_textPrice = transform.Find("textPrice").GetComponent<Text>();
            text_BookNum = transform.Find("BookNum").GetComponent<Text>();
            text_BookNum.gameObject.SetActive(false);
            flowlayoutgroup_Panel = transform.Find("Panel").gameObject;
            image_oragen = transform.Find("Panel/oragen").GetComponent<Image>();
            text_Text = transform.Find("Panel/oragen/Text").GetComponent<Text>();
            image_bule = transform.Find("Panel/bule").gameObject;
            text_Text14 = transform.Find("Panel/bule/Text").GetComponent<Text>();
            text_textPrice.gameObject.SetActive(false);
            // image_bule is kept inactive as the template for grade tags; UpdateMyUI clones it and
            // activates only the clones.
            image_bule.SetActive(false);
            if (mGameObjects == null)
            {
                mGameObjects = new List<GameObject>();
            }

            mGameObjects.Clear();

        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mToggle.onValueChanged.AddListener(OnChangeClick);
        }

        /// <summary>
        /// Selecting adds this row's book to the shared buy list and deselecting removes it. Both
        /// skip silently when GameData has no list or no data, but the callback still runs.
        /// </summary>
        void OnChangeClick(bool isSelect)
        {
            if (isSelect)
            {
                if (GameData.Singleton.GetOptionalBookInfoList != null
                    && GameData.Singleton.GetOptionalBookInfoList.data != null)
                {
                    GameData.Singleton.GetOptionalBookInfoList.data.AddBuyBook(mBookInfoData);
                }

            }
            else
            {
                if (GameData.Singleton.GetOptionalBookInfoList != null
                    && GameData.Singleton.GetOptionalBookInfoList.data != null)
                {
                    GameData.Singleton.GetOptionalBookInfoList.data.RemoveBuyBook(mBookInfoData);
                }
            }

            mAddPriceCallBack?.Invoke();
        }

        public void SetContent(MessageData.OptionalBookInfo bookInfoData, Action AddPriceCallBack, UIBuyCarWindow uIBuyCarWindow)
        {
            mAddPriceCallBack = AddPriceCallBack;
            mBookInfoData = bookInfoData;
            if (mBookInfoData == null)
            {
                LogUtils.LogError("mBookInfoData  is null");
            }
            this.mUIBuyCarWindow = uIBuyCarWindow;
            if (mGameObjects == null)
            {
                mGameObjects = new List<GameObject>();
            }

            // Tags cloned for an earlier book are destroyed before the list is cleared.
            foreach (var go in mGameObjects)
            {
                if (go != null)
                    UnityEngine.Object.Destroy(go);
            }
            mGameObjects.Clear();
            UpdateMyUI();
        }

        void UpdateMyUI()
        {
            text_bookName.text = mBookInfoData.BookName;
            text_textNum.text = string.Format("{0}人在学", mBookInfoData.StudyNum);

            LogUtils.Log(mBookInfoData.FengMianImg);
            string ImageUrl = mBookInfoData.FengMianImg;
            // Captures the book at request time so the asynchronous texture callback can tell
            // whether the row was rebound meanwhile.
            var requestedBook = mBookInfoData;
            if (rawimage_headimg != null)
            {
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(ImageUrl), (string str, Texture2D texture) =>
                {
                    // Rows are reused by the list; if SetContent bound another book before the
                    // download finished, this reference check drops the stale texture.
                    if (requestedBook != mBookInfoData) return;
                    rawimage_headimg.texture = texture;
                }, null, (string reult) =>
                {
                    LogUtils.Log("reult =  " + reult);

                });
            }
            // Assigning isOn raises onValueChanged only when the value actually changes. So
            // binding a book whose IsSelete differs from the row's current state runs
            // OnChangeClick, which adds it to or removes it from the buy list and calls the count
            // callback.
            mToggle.isOn = mBookInfoData.IsSelete;
            if (!string.IsNullOrEmpty(mBookInfoData.BookGrade))
            {
                // Each non-empty comma-separated entry gets its own tag; for example "1,,3" splits
                // into three entries and produces two tags, because the empty middle one is
                // skipped.
                string[] gradeList = mBookInfoData.BookGrade.Split(',');
                if (gradeList == null)
                {
                    image_bule.SetActive(false);
                    return;
                }

                foreach (var item in gradeList)
                {
                    if(string.IsNullOrEmpty(item))
                        continue;
                    GameObject temp = TSingleton<RPrefab>.Singleton.Instantiate(image_bule, flowlayoutgroup_Panel.transform);
                    if (temp == null)
                        continue;

                    temp.SetActive(true);
                    // Clones are tracked so the next SetContent can destroy them.
                    mGameObjects.Add(temp);
                    Text text_Temp = temp.transform.Find("Text").GetComponent<Text>();
                    if (text_Temp != null)
                    {
                        text_Temp.text = Utils.GetGender(item);
                    }

                }
            }
        }
        /// <summary>
        /// Grade tags cloned under the panel for the current book; emptied in InitUI, and destroyed
        /// and emptied in SetContent.
        /// </summary>
        List<GameObject> mGameObjects = new List<GameObject>();
    }

}
