/*
 * Fills and colours one answer row inside a LoopListView2. InitUI must run first: it caches the
 * child components and their starting colours. InitItem then sets the text, adding a letter prefix
 * taken from the index. Once the question is marked sent, it recolours the row by whether the
 * option was selected and whether it is right. At the end of the frame a coroutine sets the row
 * height to its image and tells the parent list.
 */
using UnityEngine.UI;
using SuperScrollView;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace ReadBook
{
    public class ItemAnSwer : SolreLor.WObject
    {
        private Text mContent;
        private Image mImage;
        private Image mIsError;
        private Image mIsRight;
        Color mUpBGcolor;
        Color mUpBGcolorText;
        private Color mDefaultBGcolor;
        private Color mDefaultTextColor;
        protected override void InitUI()
        {
            base.InitUI();
            mContent = transform.Find("Image/Text").GetComponent<Text>();
            mImage = transform.Find("Image").GetComponent<Image>();
            mIsError = transform.Find("Isright/error").GetComponent<Image>();
            mIsRight = transform.Find("Isright/right").GetComponent<Image>();
            // These defaults are restored at the start of every InitItem, so a recycled row does
            // not keep the colours of an earlier question.
            mDefaultBGcolor = mImage.color;
            mDefaultTextColor = mContent.color;

        }
        #region 中文
        /// <summary>
        /// Compares the byte count under Encoding.Default with the character count. Any character
        /// that takes more than one byte makes them differ, so this returns true for any such text,
        /// not only Chinese. An empty string gives 0 == 0 and returns false. The word must not be
        /// null.
        /// </summary>
        public static bool CheckIsChinese(string word)
        {
            int byteCount = System.Text.Encoding.Default.GetBytes(word).Length;
            int wordLength = word.Length;
            if (byteCount == wordLength) { return false; }//为英文或者数字
            else { return true; }//为中文或者其它国家语言
        }
        #endregion
        /// <summary>
        /// Returns true only when every character is '0'–'9' (codes 48–57); an empty string also
        /// returns true because the loop never runs.
        /// </summary>
        public bool isnumeric(string str)
        {
            char[] chr = new char[str.Length];
            chr = str.ToCharArray();
            for (int i = 0; i < chr.Length; i++)
            {
                if ((int)chr[i] < 48 || (int)chr[i] > 57)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Shared with GetAnswer, which overwrites it; for an index outside 1–4 GetAnswer returns
        /// whatever this holds, which is the content's first character.
        /// </summary>
        string str;
        public void InitItem(LoopListView2 mLoopList, int index, QuesTionClasee data)
        {
            mIsError.enabled = false;
            mIsRight.enabled = false;
            mContent.text = data.mCteont;
            // Only the first character decides the prefix; empty content leaves str as "".
            str = string.IsNullOrEmpty(mContent.text) ? "" : mContent.text.Substring(0, 1);
            // Traced with index 1: "2. Cat" starts with a single-byte digit and becomes "A 2.
            // Cat"; "Cat" starts with a single-byte non-digit and stays "Cat".
            if (!CheckIsChinese(str))
            {
                if (isnumeric(str))
                {
                    mContent.text = GetAnswer(index) + " " + data.mCteont;
                }
                else
                {
                    mContent.text = data.mCteont;
                }
            }
            // Multi-byte first characters and empty content also get the prefix; with index 2 and
            // empty content the text becomes "B ".
            if (CheckIsChinese(str)||str.Equals(""))
            {
                mContent.text = GetAnswer(index) + " " + data.mCteont;
            }
            // Resizing waits for the coroutine because the new text must be laid out before the
            // image height can be read.
            MethodManager.Singleton.DoCoroutine(ForceRebuildLayout());
            mImage.color = mDefaultBGcolor;
            mContent.color = mDefaultTextColor;
            // After sending, the click listeners are removed so the choice can no longer change,
            // and one of four colour states is applied; IsRight is compared as the string "1".
            if (data.mQuestionList.IsSend)
            {
                mImage.GetComponent<UIButtonExtension>().onClick.RemoveAllListeners();
                // Selected and right: green background, white text, right icon.
                if (data.mOption.IsSelect == true && data.mOption.IsRight == "1")
                {
                    ColorUtility.TryParseHtmlString("#2BCB91", out mUpBGcolor);
                    mIsRight.enabled = true;
                    mIsError.enabled = false;
                    mImage.color = mUpBGcolor;
                    ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                    mContent.color = mUpBGcolorText;
                }
                else if (data.mOption.IsSelect == true && data.mOption.IsRight != "1")
                {
                    ColorUtility.TryParseHtmlString("#FF724D", out mUpBGcolor);
                    mIsError.enabled = true;
                    mIsRight.enabled = false;
                    mImage.color = mUpBGcolor;
                    ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                    mContent.color = mUpBGcolorText;
                }
                else if (data.mOption.IsSelect == false && data.mOption.IsRight == "1")
                {
                    ColorUtility.TryParseHtmlString("#2BCB91", out mUpBGcolor);
                    mIsRight.enabled = true;
                    mIsError.enabled = false;
                    mImage.color = mUpBGcolor;
                    ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                    mContent.color = mUpBGcolorText;
                }
                else if (data.mOption.IsSelect == false && data.mOption.IsRight != "1")
                {
                    ColorUtility.TryParseHtmlString("#F3F5F8", out mUpBGcolor);
                    mIsError.enabled = false;
                    mIsRight.enabled = false;
                    mImage.color = mUpBGcolor;
                    ColorUtility.TryParseHtmlString("#666666", out mUpBGcolorText);
                    mContent.color = mUpBGcolorText;
                }
            }

        }
        /// <summary>
        /// Waits for end of frame, sets this row's height to the Image's sizeDelta.y, then calls
        /// OnItemSizeChanged so the list moves the rows below it. It needs a LoopListViewItem2 on
        /// the same GameObject.
        /// </summary>
        IEnumerator ForceRebuildLayout()
        {
            yield return new WaitForEndOfFrame();
            RectTransform mContentRectTransform = mImage.GetComponent<RectTransform>();
            this.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mContentRectTransform.sizeDelta.y);
            var item = this.gameObject.GetComponent<LoopListViewItem2>();
            item.ParentListView.OnItemSizeChanged(item.ItemIndex);
        }
        /// <summary>
        /// Maps 1→"A", 2→"B", 3→"C", 4→"D", so option indexes start at 1; any other index leaves
        /// str unchanged.
        /// </summary>
        string GetAnswer(int index)
        {
            switch (index)
            {
                case 1:
                    str = "A";
                    break;
                case 2:
                    str = "B";
                    break;
                case 3:
                    str = "C";
                    break;
                case 4:
                    str = "D";
                    break;
                default:
                    break;
            }
            return str;
        }
    }

}
