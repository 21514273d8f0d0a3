/*
 * Error panel with a reload button and a tip label; the owner wires the reload action and sets the
 * message, because nothing here reacts on its own.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class VideoPlayerError:VideoPlayerComp
    {
        UIButtonExtension mBtnReload;
        Text mTipText;
        protected override void InitUI()
        {
            base.InitUI();
            mBtnReload = GetComponent<UIButtonExtension>("mPrefab/ButtonReload");
            mTipText = GetComponent<Text>("mPrefab/Text");
        }

        public void SetReloadClick(UnityEngine.Events.UnityAction onReloadClick)
        {
            mBtnReload.onClick.AddListener(onReloadClick);
        }

        public void SetTipText(string text)
        {
            mTipText.text = text;
        }
    }
}
