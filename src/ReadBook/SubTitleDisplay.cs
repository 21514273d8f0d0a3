/*
 * Drives a subtitle label from the media player's clock. Init downloads and parses the SRT at the
 * SubTittle's URL and keeps the label hidden until the download answers. Start then runs a
 * coroutine on MethodManager that polls the parser each frame and writes the text of each new
 * block. Stop clears bStarted, and the coroutine checks it on its next step and ends.
 */
using SolreLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class SubTitleDisplay
    {
        public class SubTittle
        {

            public SubTittle(Text text, string url)
            {
                SubTittleText = text;
                Url = url;
            }

            public Text SubTittleText { get; private set; }

            public string Url { get; private set; }

            /// <summary>
            /// An empty URL also clears the label text as a side effect.
            /// </summary>
            public bool CheckValid()
            {
                if (SubTittleText == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(Url))
                {
                    SubTittleText.text = "";
                    return false;
                }

                return true;
            }

            public void SetSubTittleTxt(string content)
            {
                if(SubTittleText == null)
                {
                    return;
                }

                SubTittleText.text = content;

            }
        }

        /// <summary>
        /// Set only after a parser arrives, so Start does nothing until then; the coroutine ends
        /// once it turns false.
        /// </summary>
        bool bStarted = false;
        SRTParser mSRTParser;
        
        IMediaPlayer mMediaPlayer;

        SubTittle mSubTittle;

        public Text SubTitleText
        {
            get => mSubTittle?.SubTittleText;
        }
        public string URL
        {
            get => mSubTittle?.Url;
        }


        public void Init(IMediaPlayer mediaPlayer,SubTittle subTittle, Action<bool> complete)
        {
            if(mediaPlayer==null || subTittle == null)
            {
                // Null arguments return without calling complete.
                return;
            }
            mSubTittle = subTittle;
            if (bStarted)
            {                
                MethodManager.Singleton.StopCoroutine(StartSubTitle());
                bStarted = false;
            }
            mMediaPlayer = mediaPlayer;
            mSRTParser = null;

            subTittle.SubTittleText?.gameObject.SetActive(false);
            SRTParser.Init(subTittle.Url, (sRTParser) =>
            {
                if (sRTParser != null)
                {
                    // On failure bStarted stays false, the label is still reactivated, and
                    // complete receives false.
                    bStarted = true;
                }
                mSRTParser = sRTParser;
                subTittle.SubTittleText?.gameObject.SetActive(true);
                complete?.Invoke(sRTParser != null);
            });
        }

        public void Start()
        {
            if (!bStarted)
            {
                return;
            }
            MethodManager.Singleton.DoCoroutine(StartSubTitle());
        }

        public void Stop()
        {
            bStarted = false;
        }

        IEnumerator StartSubTitle()
        {
            SubtitleBlock currentSubtitle = null;
            while (true)
            {
                if (!bStarted)
                {
                    yield break;
                }

                if(mSRTParser == null || mMediaPlayer == null)
                {
                    yield return 1;
                }

                // timeMS is converted to seconds to match the From and To values of SubtitleBlock.
                var time = mMediaPlayer.timeMS / 1000f;

                SubtitleBlock subtitle = mSRTParser.GetForTime(time);
                if (subtitle == null)
                {
                    // null means every block has ended or none was loaded: the loop exits, hides
                    // the label and clears bStarted.
                    break;
                }

                // Text is written only when the block changes. Blank is one shared instance, so
                // consecutive gaps count as the same block.
                if (subtitle != currentSubtitle)
                {
                    currentSubtitle = subtitle;
                    SubTitleText.text = currentSubtitle.Text;
                    yield return 1;
                }
                yield return null;
            }
            SubTitleText.gameObject.SetActive(false);
            bStarted = false;
        }

    }
}
