/*
 * Runs an eye-rest reminder from a per-frame Update. Once a second it advances a running total of
 * reading time and a counter toward a 900-second threshold. When the counter reaches that
 * threshold, the panel slides in from its parked position and a 300-second countdown runs, and
 * ChangeText flips the carousel every 10 ticks. When the countdown runs out, or the close button
 * is pressed, the counter and countdown reset and the panel goes back off-screen, so the cycle
 * starts again. Update relies on the text fields and panel that InitUI looks up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// v4.2.5 护眼弹出框界面
    /// </summary>
    public class UIEyeprotectionWindow : SolreLor.WWindow, SolreLor.IUpdateInterface
    {
        public const string PrefabName = "Canvas_Eyeprotection";
        private Text text_jishiTime;//总时间
        private Text text_daojishiTime;//倒计时时间
        private Button Button_Close;
        private GameObject mProEyes;
        /// <summary>
        /// Seconds of reading counted so far. It is frozen while the countdown shows, and nothing
        /// here resets it, not even the close button.
        /// </summary>
        private int jishiTime;
        private int daojishiTime;
        /// <summary>
        /// Seconds since the last rest; reaching sleepTimeMax switches Update into the countdown
        /// phase.
        /// </summary>
        private int IsShowTime;
        /// <summary>
        /// Which carousel page is shown: 1 for the page at x 0, 2 for the page at x -750.
        /// </summary>
        private int ChangeIndex;
        /// <summary>
        /// Fraction of a second carried between frames, so ticks happen about once per second.
        /// </summary>
        private float elapsed = 0f;
        /// <summary>
        /// Countdown ticks since the last carousel flip.
        /// </summary>
        private int changeCounter=0;
        private int sleepTimeMax;
        protected override void InitUI()
        {
            base.InitUI();
            mProEyes = transform.Find("huyan").gameObject;
            // The panel starts parked 1800 units above its resting point; Update tweens it to the
            // origin to show it.
            mProEyes.transform.localPosition = new Vector3(0, 1800, 0);
            text_jishiTime = transform.Find("huyan/totaltime/textTotaltime").GetComponent<Text>();
            text_daojishiTime = transform.Find("huyan/daojishi/TextTime").GetComponent<Text>();
            Button_Close = transform.Find("huyan/close_huyan").GetComponent<Button>();
            Button_Close.onClick.AddListener(OnClickClose);
            jishiTime = 0;
            // 300 seconds, matching the "05:00" written when the countdown is reset.
            daojishiTime = 300;
            IsShowTime = 0;
            // 900 seconds of reading before a rest countdown begins.
            sleepTimeMax = 900;
            ChangeIndex = 1;
        }
        /// <summary>
        /// v4.2.5 更新计时器，
        /// </summary>
        public void Update()
        {
            elapsed += Time.deltaTime;
            if (elapsed >= 1)
            {
                // The total stops growing once the rest phase begins: at IsShowTime 899 it counts
                // one last time, then IsShowTime becomes 900 and later ticks skip this.
                if (IsShowTime < sleepTimeMax)
                {

                    jishiTime++;
                }
                IsShowTime++;
                if (IsShowTime >= sleepTimeMax)
                {
                    // The tween to the origin restarts on every countdown tick. Tick 900 takes the
                    // countdown from 300 to 299 and tick 1199 takes it to 0, so the panel stays up
                    // for 300 ticks and the 1200th tick takes the reset branch.
                    if (daojishiTime > 0)
                    {
                        LeanTween.moveLocal(mProEyes, Vector3.zero, 0.3f);
                        daojishiTime--;
                        SetTime(daojishiTime, text_daojishiTime);
                        changeCounter++;
                        if(changeCounter>=10)
                        {
                            changeCounter = 0;
                            ChangeText();
                        }

                    }
                    else {
                        IsShowTime = 0;
                        daojishiTime = 300;
                        text_daojishiTime.text = "05:00";
                        LeanTween.moveLocal(mProEyes, new Vector3(0, 1800, 0), 0.3f);
                    }
                   
                }
                // Keeps only the fractional part, e.g. 1.25 becomes 0.25, so leftover time counts
                // toward the next tick instead of being lost.
                elapsed %= 1;
            }
            // The total label is refreshed every frame, not only on ticks.
            SetTime(jishiTime, text_jishiTime);
        }

        /// <summary>
        /// Pads minutes and seconds to two digits by adding a "0" piece when either is below 10.
        /// For 125 seconds, min is 2 and miao is 5, so the pieces passed are "0", "2", ":0", "5".
        /// Minutes are not capped at 59.
        /// </summary>
        private void SetTime(int Jishi,Text show)
        {
            int min = Jishi / 60;
            int miao = Jishi % 60;
            if (miao >= 10 && min >= 10)
            {
                show.text = StringUtils.LinkText(min.ToString(), ":", miao.ToString());
            }
            else if (miao < 10 && min >= 10)
            {
                show.text = StringUtils.LinkText(min.ToString(), ":0", miao.ToString());
            }
            else if (miao < 10 && min < 10)
            {
                show.text = StringUtils.LinkText("0", min.ToString(), ":0", miao.ToString());
            }
            else if (miao >= 10 && min < 10)
            {
                show.text = StringUtils.LinkText("0", min.ToString(), ":", miao.ToString());
            }
        }
        /// <summary>
        /// Flips the carousel between two pages. It slides the content to x -750 or back to 0 and
        /// swaps which child is active under each of the first two progress indicators. On page 2,
        /// indicator 0 shows its child 1 and indicator 1 shows its child 0; page 1 reverses both.
        /// </summary>
        private void ChangeText()
        {
            if(ChangeIndex==1)
            {
                ChangeIndex = 2;
                LeanTween.moveLocal(transform.Find("huyan/ad_scrollview/viewport/content").gameObject, new Vector3(-750, 0, 0), 0.3f);
                transform.Find("huyan/ad_scrollview/progress").GetChild(0).GetChild(0).gameObject.SetActive(false);
                transform.Find("huyan/ad_scrollview/progress").GetChild(0).GetChild(1).gameObject.SetActive(true);
                transform.Find("huyan/ad_scrollview/progress").GetChild(1).GetChild(1).gameObject.SetActive(false);
                transform.Find("huyan/ad_scrollview/progress").GetChild(1).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                ChangeIndex = 1;
                LeanTween.moveLocal(transform.Find("huyan/ad_scrollview/viewport/content").gameObject, new Vector3(0, 0, 0), 0.3f);
                transform.Find("huyan/ad_scrollview/progress").GetChild(0).GetChild(1).gameObject.SetActive(false);
                transform.Find("huyan/ad_scrollview/progress").GetChild(0).GetChild(0).gameObject.SetActive(true);
                transform.Find("huyan/ad_scrollview/progress").GetChild(1).GetChild(0).gameObject.SetActive(false);
                transform.Find("huyan/ad_scrollview/progress").GetChild(1).GetChild(1).gameObject.SetActive(true);
            }

        }


        /// <summary>
        /// v4.2.5 点击关闭按钮时
        /// </summary>
        private void OnClickClose()
        {
            // Restarts the 900-second cycle but leaves jishiTime alone, so the total resumes from
            // where it paused.
            changeCounter = 0;
            IsShowTime = 0;
            daojishiTime = 300;
            text_daojishiTime.text = "05:00";
            // Cancelling first stops a running slide-in tween from pulling the panel back after it
            // is snapped away.
            LeanTween.cancel(mProEyes);
            mProEyes.transform.localPosition = new Vector3(0, 1800, 0);
        }
    }
}
