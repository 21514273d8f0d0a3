/*
 * Binds one book row in the optional-book list and lets the user put that book into, or take it
 * out of, the shared cart held in GameData.Singleton.GetOptionalBookInfoList.data. The owning
 * window calls SetContent with the book, a change callback and itself. SetContent destroys the
 * grade tags made for the previous book and then calls UpdateMyUI to draw the name, learner count,
 * cover and new tags. The add and subtract buttons change the shared cart, show or hide the count
 * label and minus button according to BuyNum, and then run the callback so the window can refresh
 * its cart badge. The window's mBookCount caps how many books the cart may hold.
 */
using MessageData;
using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
namespace ReadBook
{
    public class OptionalBookItem : WObject
    {
        private UIButtonExtension button_item_template;
        private UnityEngine.UI.Text text_bookName;
        private UnityEngine.UI.RawImage rawimage_headimg;
        private UnityEngine.UI.Image image_mask;
        private UnityEngine.UI.Text text_textNum;
        private UnityEngine.UI.Text text_textPrice;
        private UnityEngine.UI.Text text_BookNum;
        private UIButtonExtension uibuttonextension_SunBtn;
        private UIButtonExtension uibuttonextension_AddBtn;
        private UnityEngine.GameObject flowlayoutgroup_Panel;
        private UnityEngine.UI.Image image_oragen;
        private UnityEngine.UI.Text text_Text;
        private UnityEngine.GameObject image_bule;
        private UnityEngine.UI.Text text_Text14;


        /// <summary>
        /// Rich-text format string: string.Format puts the amount into {0}, which is drawn at size
        /// 36 after a smaller currency sign.
        /// </summary>
        private const string PRICE = "<color=#FF4B45><size=26>￥</size></color><color=#FF4B45><size=36>{0}</size></color>";
       



        /// <summary>
        /// 缓存的数据
        /// </summary>
        private OptionalBookInfo mBookInfoData;

        /// <summary>
        /// Runs after every add or subtract click that gets past the early returns; the window
        /// passes its SetCarCount here.
        /// </summary>
        private System.Action mNumCallBack;

        /// <summary>
        /// Window whose public mBookCount is the cart limit; while this is null, OnAddClick returns
        /// before touching the cart.
        /// </summary>
        private UIOptionalBookWindow mUIOptionalBookWindow;


        /// <summary>
        /// Grade tags cloned from image_bule for the current book; SetContent destroys them before
        /// drawing the next book, so a reused row does not keep old tags.
        /// </summary>
        private List<UnityEngine.GameObject> mGameObjects = new List<UnityEngine.GameObject>();



        protected override void InitUI()
        {
            base.InitUI();

            this.button_item_template = this.transform.GetComponent<UIButtonExtension>();
            this.text_bookName = this.transform.Find("bookName").GetComponent<UnityEngine.UI.Text>();
            this.rawimage_headimg = this.transform.Find("headimg").GetComponent<UnityEngine.UI.RawImage>();
            this.image_mask = this.transform.Find("headimg/mask").GetComponent<UnityEngine.UI.Image>();
            this.image_mask.gameObject.SetActive(false);
            this.text_textNum = this.transform.Find("textNum").GetComponent<UnityEngine.UI.Text>();
            this.text_textPrice = this.transform.Find("textPrice").GetComponent<UnityEngine.UI.Text>();
            this.text_BookNum = this.transform.Find("BookNum").GetComponent<UnityEngine.UI.Text>();
            // The count label and minus button start hidden and appear only when the book is
            // selected (UpdateMyUI) or BuyNum rises above zero (OnAddClick).
            this.text_BookNum.gameObject.SetActive(false);
            this.uibuttonextension_SunBtn = this.transform.Find("SunBtn").GetComponent<UIButtonExtension>();
            this.uibuttonextension_SunBtn.gameObject.SetActive(false);
            this.uibuttonextension_AddBtn = this.transform.Find("AddBtn").GetComponent<UIButtonExtension>();
            this.flowlayoutgroup_Panel = this.transform.Find("Panel").gameObject;
            this.image_oragen = this.transform.Find("Panel/oragen").GetComponent<UnityEngine.UI.Image>();
            this.text_Text = this.transform.Find("Panel/oragen/Text").GetComponent<UnityEngine.UI.Text>();
            this.image_bule = this.transform.Find("Panel/bule").gameObject;
            this.text_Text14 = this.transform.Find("Panel/bule/Text").GetComponent<UnityEngine.UI.Text>();

            this.text_textPrice.gameObject.SetActive(false);
            // image_bule stays hidden as the tag template; only its clones are shown.
            this.image_bule.SetActive(false);

            if (this.mGameObjects == null)
            {
                mGameObjects = new List<GameObject>();
            }
            this.mGameObjects.Clear();


        }

        protected override void AddEvent()
        {
            base.AddEvent();
            this.button_item_template.onClick.AddListener(this.Onitem_templateClicked);
            this.uibuttonextension_SunBtn.onClick.AddListener(this.OnSubClick);
            this.uibuttonextension_AddBtn.onClick.AddListener(this.OnAddClick);
        }


        void Onitem_templateClicked()
        {
            
        }

        /// <summary>
        /// Removes this book from the shared cart, then reads BuyNum again; at zero or below, the
        /// book is marked unselected and its count label and minus button are hidden.
        /// </summary>
        void OnSubClick()
        {
            if (this.mBookInfoData == null)
            {
                return;
            }
            if (GameData.Singleton.GetOptionalBookInfoList != null && GameData.Singleton.GetOptionalBookInfoList.data != null)
            {
                GameData.Singleton.GetOptionalBookInfoList.data.RemoveBuyBook(this.mBookInfoData);
            }

            // BuyNum is read after RemoveBuyBook, so this check sees whatever value the cart left.
            if (mBookInfoData.BuyNum <= 0)
            {
                this.mBookInfoData.IsSelete = false;
                this.text_BookNum.gameObject.SetActive(false);
                this.text_BookNum.text = "0";
                this.uibuttonextension_SunBtn.gameObject.SetActive(false);
            }

            // The callback runs even when the shared cart was missing, so the window recounts its
            // badge on each click.
            mNumCallBack?.Invoke();
        }

        void OnAddClick()
        {
            if (mBookInfoData == null)
            {
                return;
            }

            // A BuyNum of exactly 1 blocks the add, so a book goes into the cart at most once; the
            // toast tells the user.
            if (this.mBookInfoData.BuyNum == 1)
            {
                Toast.Show("一本书只能买一次哦！");
                return;
            }
           

            if (mUIOptionalBookWindow == null)
            {
                return;
            }
            if (GameData.Singleton.GetOptionalBookInfoList != null && GameData.Singleton.GetOptionalBookInfoList.data != null)
            {
                // Cap check: with mBookCount 3 and three books already in the cart,
                // GetCountCarBook returns 3, and 3 >= 3, so the toast shows the limit and the book
                // is not added.
                if (GameData.Singleton.GetOptionalBookInfoList.data.GetCountCarBook() >= mUIOptionalBookWindow.mBookCount)
                {
                    Toast.Show(string.Format("最多可选{0}本", mUIOptionalBookWindow.mBookCount));
                    return;
                }
                GameData.Singleton.GetOptionalBookInfoList.data.AddBuyBook(this.mBookInfoData);
            }
            // The selection UI follows BuyNum after AddBuyBook; if the shared cart was unavailable
            // and BuyNum stayed 0, nothing is shown.
            if (mBookInfoData.BuyNum > 0)
            {
                mBookInfoData.IsSelete = true;
                this.text_BookNum.gameObject.SetActive(true);
                this.text_BookNum.text = this.mBookInfoData.BuyNum.ToString();
                this.uibuttonextension_SunBtn.gameObject.SetActive(true);
            }
            mNumCallBack?.Invoke();

        }


        /// <summary>
        /// Needs InitUI to have run, since it destroys tags and writes UI fields; the window calls
        /// it for each row it fetches.
        /// </summary>
        public void SetContent(OptionalBookInfo bookInfoData, System.Action numCallBack, UIOptionalBookWindow mUIOptional)
        {
            this.mBookInfoData = bookInfoData;
            if (this.mBookInfoData == null)
            {
                LogUtils.LogError("mBookInfoData  is null");
            }
            if (this.mGameObjects != null)
            {
                for (int i = 0;i < this.mGameObjects.Count; ++i)
                {
                    // DestroyImmediate removes the old tags at once, before UpdateMyUI clones new
                    // ones under the same Panel.
                    GameObject.DestroyImmediate(mGameObjects[i]);
                }
                this.mGameObjects.Clear();
            }
            this.mUIOptionalBookWindow = mUIOptional;

            this.mNumCallBack = numCallBack;
            UpdateMyUI();
        }

        void UpdateMyUI()
        {
            this.text_bookName.text = mBookInfoData.BookName;

            // IsSelete decides whether the count label and minus button are shown; when shown, the
            // label takes the current BuyNum.
            if (this.mBookInfoData.IsSelete == false)
            {
                this.text_BookNum.gameObject.SetActive(false);
                this.text_BookNum.text = "0";
                this.uibuttonextension_SunBtn.gameObject.SetActive(false);
            }
            else
            {
                this.text_BookNum.gameObject.SetActive(true);
                this.text_BookNum.text = this.mBookInfoData.BuyNum.ToString();
                this.uibuttonextension_SunBtn.gameObject.SetActive(true);
            }

            // For a StudyNum of 120, the label reads "120人在学".
            this.text_textNum.text = string.Format("{0}人在学", mBookInfoData.StudyNum);
            string imgUrl = mBookInfoData.FengMianImg;
            // The book is captured so that a cover arriving after this row was rebound to another
            // book is dropped rather than overwriting the newer cover.
            OptionalBookInfo requestedBook = this.mBookInfoData;
            if (this.rawimage_headimg != null)
            {
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(imgUrl),
                    (string str, Texture2D texture) =>
                    {
                        if (requestedBook != this.mBookInfoData)
                        {
                            return;
                        }
                        rawimage_headimg.texture = texture;

                    }, null,(string reult) => 
                    {
                        // A failed load is only logged; the image keeps whatever texture it
                        // already had.
                        LogUtils.Log("reult =  " + reult);

                    });

            }
            
            // BookGrade is a comma-separated list: "1,3" yields two tags, and empty pieces such as
            // those in "1,,3" or after a trailing comma are skipped.
            if (!string.IsNullOrEmpty(mBookInfoData.BookGrade))
            {
                string[] getstr = mBookInfoData.BookGrade.Split(',');
                if (getstr == null)
                {
                    this.image_bule.SetActive(false);
                    return;
                }

                foreach (var str in getstr) 
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Each tag is a clone of the hidden image_bule template, placed under the
                        // Panel so that its layout arranges the tags.
                        GameObject buleObj = TSingleton<RPrefab>.Singleton.Instantiate(image_bule, this.flowlayoutgroup_Panel.transform, "");
                        if (buleObj == null)
                        {
                            continue;
                        }
                        buleObj.SetActive(true);
                        // Recorded so the next SetContent can destroy it.
                        this.mGameObjects.Add(buleObj);
                        Text textBlue = buleObj.transform.Find("Text").GetComponent<Text>();
                        if (textBlue != null)
                        {
                            textBlue.text = Utils.GetGender(str);
                        }
                    }
                }
            }
        }


    }
}
