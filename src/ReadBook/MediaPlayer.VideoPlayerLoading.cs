/*
 * Shows a loading percentage that rises over time rather than tracking real progress. After a
 * one-second delayed call the panel fades in and counts from 0 to 80 with ease-out, then from 80
 * to 99 more slowly, and finally shows a fixed message. If the panel is already active, the
 * fade-in is skipped and only the count restarts. Hide cancels both the tween chain and the
 * pending delayed call.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class VideoPlayerLoading : VideoPlayerComp
    {

        Text mTextLoading;
        protected override void InitUI()
        {
            base.InitUI();
            mTextLoading = GetComponent<Text>("Text");
        }

        LTDescr lTDescr;


        public override void Show()
        {
            if(lTDescr != null)
            {
                LeanTween.cancel(lTDescr.id);
                lTDescr = null;
            }

            // The delayed call is tied to gameObject so that LeanTween.cancel(gameObject) in Hide
            // can drop it before it fires.
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                if (!activeInHierarchy)
                {
                    base.Show();
                }

                lTDescr = LeanTween.value(0, 80, 15).setEaseOutExpo().setOnUpdate((value) =>
                {
                    mTextLoading.text = string.Format("视频获取中{0}%",(int)value);
                }).setOnComplete(() =>
                {
                    lTDescr =  LeanTween.value(80, 99, 40).setEaseOutCubic().setOnUpdate((value) =>
                    {
                        mTextLoading.text = string.Format("视频获取中{0}%", (int)value);
                    }).setOnComplete(()=> {

                        mTextLoading.text = "网络不给力，请稍等";
                        lTDescr = null;
                    });
                });

                
            });
            
        }


        public override void Hide()
        {
            if (lTDescr != null)
            {
                LeanTween.cancel(lTDescr.id);
                lTDescr = null;
            }
            LeanTween.cancel(gameObject);
            base.Hide();
        }
    }
}
