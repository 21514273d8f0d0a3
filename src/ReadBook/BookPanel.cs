/*
 * Wraps a panel whose child named Text shows a string: InitUI caches that label and SetContent
 * replaces its text.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class BookPanel : SolreLor.WObject
    {
        private Text mTextStr;
        protected override void InitUI()
        {
            base.InitUI();
            mTextStr = transform.Find("Text").GetComponent<Text>();
        }
        public void SetContent(string data)
        {
            mTextStr.text = data;
        }
    }
}
