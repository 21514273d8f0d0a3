/*
 * Renders one homework entry in a recycled scrolling list. SetContent binds a HomeWorkList record,
 * and UpdateUI fills the student header, the optional teacher comment, and either an image pair or
 * an audio clip chosen by the record's Category. After filling, a coroutine hides and re-shows the
 * content root, then copies its height onto the item so the owning LoopListView2 can re-measure
 * the row. The like button changes IsZan and ZanNum locally before sending the request, and
 * CanClick ignores taps while that request is pending. Audio playback goes through the owning
 * UIMyHomeWorkWindow, which resets the play icon of every other cached row by index.
 */
using SolreLor;
using GFramework;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MessageData;
using SuperScrollView;

namespace ReadBook
{
    /// <summary>
    /// Wraps a list cell created by UIMyHomeWorkWindow. InitUI must run before SetContent, because
    /// every widget field below is resolved there by child path.
    /// </summary>
    public class ItemMyHomeWork : WObject
    {
        CircleImage mHeadImg;
        Text mText_name;
        Text mBookname;
        Text mText_content;
        UIButtonExtension mBtn_zan;
        Text mText_Zan;
        Text mText_Time;
        /// <summary>
        /// The record currently bound to this cell. Click handlers read it at click time, so after
        /// the cell is rebound a tap acts on the newest record.
        /// </summary>
        MessageData.ReqZuoYeListJsonTypes.HomeWorkList mMyhomework;
        GameObject mObjsound;
        GameObject mObjSoundPlay;
        GameObject mObjSoundStop;
        Button mButton_sound;
        Text mAudioTime;

        Transform mParent;
        GameObject mParentGo;

        Transform mBtnPanel;

        SimpleRoundedImage mObjImg1;
        SimpleRoundedImage mObjImg2;

        UIButtonExtension mObjImg1Btn;
        UIButtonExtension mObjImg2Btn;

        Text mTeacher_content;

        Text mTeacherTimeText;

        GameObject mTeacherPanel;

        Transform mImagePanel;
        /// <summary>
        /// Finds every child by a fixed path under "parent", so a renamed prefab node makes the
        /// following GetComponent call fail. The audio, image and text nodes start hidden, and
        /// UpdateUI shows the ones each record needs.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mParentGo = transform.Find("parent").gameObject;
            mParent = transform.Find("parent/top");
            mHeadImg = mParent.Find("headimg").GetComponent<CircleImage>();
            mText_name = mParent.Find("text_name").GetComponent<Text>();
            mBookname = mParent.Find("bookname").GetComponent<Text>();
            mText_content = transform.Find("parent/text_content").GetComponent<Text>();
            mText_content.gameObject.SetActive(false);
            mText_Time = transform.Find("parent/BtnPanel/text_time").GetComponent<Text>();
            mBtnPanel = transform.Find("parent/BtnPanel");
            mBtn_zan = mBtnPanel.Find("btn_zan").GetComponent<UIButtonExtension>();
            mText_Zan = mBtn_zan.transform.Find("Title").GetComponent<Text>();
            mObjsound = transform.Find("parent/sounds").gameObject;
            mButton_sound = mObjsound.transform.Find("play").GetComponent<Button>();
            mObjSoundPlay = mButton_sound.transform.Find("imgplay").gameObject;            
            mObjSoundStop = mButton_sound.transform.Find("imgstop").gameObject;            
            mAudioTime = mObjsound.transform.Find("Text").GetComponent<Text>();    
            mButton_sound.onClick.AddListener(OnClickPlaySound);
            mBtn_zan.onClick.AddListener(OnClickZan);
            mImagePanel = transform.Find("parent/ImagePanel");
            mObjImg1 = transform.Find("parent/ImagePanel/pic1").GetComponent<SimpleRoundedImage>();            
            mObjImg2 = transform.Find("parent/ImagePanel/pic2").GetComponent<SimpleRoundedImage>();            
            mObjImg1Btn = transform.Find("parent/ImagePanel/pic1").GetComponent<UIButtonExtension>();
            mObjImg2Btn = transform.Find("parent/ImagePanel/pic2").GetComponent<UIButtonExtension>();
            mObjsound.SetActive(false);
            mObjImg1.gameObject.SetActive(false);
            mObjImg2.gameObject.SetActive(false);
            mImagePanel.gameObject.SetActive(false);
            mTeacher_content = transform.Find("parent/Teacher_content").GetComponent<Text>();
            mTeacherTimeText = transform.Find("parent/TeacherPanel/TimeText").GetComponent<Text>();
            mTeacherPanel = transform.Find("parent/TeacherPanel").gameObject;
            // The closures read mMyhomework when clicked, not when registered, so rebinding the
            // cell needs no listener change.
            mObjImg1Btn.onClick.AddListener(() =>
            {
                OnOpenImgClick(mMyhomework.NeiRong1);
            });
            mObjImg2Btn.onClick.AddListener(() =>
            {
                OnOpenImgClick(mMyhomework.NeiRong2);
            });
        }
        /// <summary>
        /// Cleared when a like request starts and set back by that request's complete or failed
        /// callback.
        /// </summary>
        private bool CanClick=true;
        private int mIndex;
        /// <summary>
        /// 1 means the list shows the viewer's own homework, and liking is refused in that mode.
        /// </summary>
        private int mIsmy;
        private UIMyHomeWorkWindow mUIMyHomeWorkWindow;
        /// <summary>
        /// Binds a record to the cell. index is this row's list position and is matched against the
        /// index passed to RestAudioState. A null record is only logged, and the widgets keep
        /// whatever they showed before.
        /// </summary>
        public void SetContent(UIMyHomeWorkWindow uIMyHomeWorkWindow,MessageData.ReqZuoYeListJsonTypes.HomeWorkList homeData, LoopListView2 mLoopList, int index,int ismy)
        {
            mIndex = index;
            mIsmy = ismy;
            mUIMyHomeWorkWindow = uIMyHomeWorkWindow;
            mMyhomework = null;
            mMyhomework = homeData;
            if(mMyhomework==null)
            {
                LogUtils.Log("ItemMyHomeWork mMyhomework is null");
                return;
            }
            // Destroys the previous head sprite, asset included, before the new avatar is fetched,
            // so a recycled cell does not keep the previous student's picture.
            UnityEngine.Object.DestroyImmediate(mHeadImg.sprite, true);
            // Hides every optional block so that the category switch in UpdateUI only has to show
            // the one that applies.
            mText_content.gameObject.SetActive(false);
            mImagePanel.gameObject.SetActive(false);
            mObjsound.SetActive(false);
            UpdateUI();
        }

        private void UpdateUI()
        {       
            UpdateHead();
            UpdateTeacher();
            // A Category that is not a number leaves cateType at 0, which is then cast to HOMETYPE
            // like any other value.
            int.TryParse(mMyhomework.Category, out int cateType);
            LogUtils.Log("(HOMETYPE)cateType = " + ((HOMETYPE)cateType));
            switch ((HOMETYPE)cateType)
            {
                case HOMETYPE.IMAGE:
                    mImagePanel.gameObject.SetActive(true);
                    UpdateImg();
                    break;
                // Audio entries show the clip length with two single quotes appended; for example,
                // VoiceLen 12 is shown as 12''.
                case HOMETYPE.AUDIO:
                    mObjsound.SetActive(true);
                    mImagePanel.gameObject.SetActive(false);
                    mAudioTime.text = StringUtils.AddText(mMyhomework.VoiceLen.ToString(), "''");
                    break;
                // Video entries show nothing beyond the header, the text and the teacher comment.
                case HOMETYPE.VEDIO:
                    break;
                default:
                    break;
            }
            SetZanSp();
            // The layout is rebuilt only after text and images have been set, because their sizes
            // decide the row height measured in ForceRebuildLayout.
            MethodManager.Singleton.DoCoroutine(ForceRebuildLayout());
        }

        private void UpdateHead()
        {
            // The avatar is loaded from the Icon value into mHeadImg by Utils.GetRealPictures.
            Utils.GetRealPictures(mMyhomework.Icon, mHeadImg);

            mText_name.text = mMyhomework.StudentName;
            mBookname.text = mMyhomework.BookPlanName;
            // Null or empty homework text hides the text block instead of leaving an empty gap.
            mText_content.gameObject.SetActive(!string.IsNullOrEmpty(mMyhomework.ZuoYeContent));
            mText_content.text = mMyhomework.ZuoYeContent;
            mText_Zan.text = mMyhomework.ZanNum.ToString();
            mText_Time.text = Utils.TimeLateRoot(mMyhomework.AddTime);
        }

        /// <summary>
        /// Shows pic1 and pic2 only for a non-empty NeiRong1 or NeiRong2, and hides the whole panel
        /// when both are empty. Thumbnails are loaded asynchronously through
        /// Utils.GetImgThumbnailName, while a tap opens the full URL through OnOpenImgClick.
        /// </summary>
        private void UpdateImg()
        {
            mObjsound.SetActive(false);
            if (string.IsNullOrEmpty(mMyhomework.NeiRong1) && string.IsNullOrEmpty(mMyhomework.NeiRong2))
            {
                mImagePanel.gameObject.SetActive(false);
                return;
            }
            mImagePanel.gameObject.SetActive(true);
            mObjImg1.gameObject.SetActive(!string.IsNullOrEmpty(mMyhomework.NeiRong1));
            mObjImg2.gameObject.SetActive(!string.IsNullOrEmpty(mMyhomework.NeiRong2));
            // Captures the record that this load belongs to. If the cell is rebound before the
            // texture arrives, the callback sees a different mMyhomework and drops the result
            // instead of painting the wrong picture.
            var boundEntry = mMyhomework;
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImgThumbnailName(mMyhomework.NeiRong1), (str, tex) =>
             {
                 if (boundEntry != mMyhomework) return;
                 // Destroys the previous thumbnail sprite before creating the new one, so repeated
                 // binds do not pile up sprites.
                 UnityEngine.Object.DestroyImmediate(mObjImg1.sprite, true);
                 mObjImg1.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
             }, null, reult =>
             {
                 LogUtils.Log("reult =  " + reult);
             });
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImgThumbnailName(mMyhomework.NeiRong2), (str, tex) =>
            {
                if (boundEntry != mMyhomework) return;
                UnityEngine.Object.DestroyImmediate(mObjImg2.sprite, true);
                mObjImg2.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            }, null, reult =>
            {
                LogUtils.Log("reult =  " + reult);
            });
        }

        /// <summary>
        /// Only the first comment is shown. If that entry is null, the panel is shown but its time
        /// and text are not updated.
        /// </summary>
        private void UpdateTeacher()
        {
            if (mMyhomework.CommentList!=null&&mMyhomework.CommentList.Count >= 1)
            {
                mTeacherPanel.SetActive(true);
                mTeacher_content.gameObject.SetActive(true);
                if(mMyhomework.CommentList[0]!=null)
                {
                    mTeacherTimeText.text = Utils.TimeLateRoot(mMyhomework.CommentList[0].AddTime);
                    mTeacher_content.text = mMyhomework.CommentList[0].Content;
                }
            }
            else
            {
                mTeacherPanel.SetActive(false);
                mTeacher_content.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Waits a frame, then hides and re-shows the "parent" root across frames so its layout
        /// recomputes. It then sets this item's height to the root's measured height; a root 420
        /// units tall makes the row 420 tall. OnItemSizeChanged then lets the list view reposition
        /// the rows around this one.
        /// </summary>
        private IEnumerator ForceRebuildLayout()
        {
            yield return new WaitForEndOfFrame();  // 等待一帧
            mParentGo.SetActive(false);
            yield return new WaitForEndOfFrame();  // 等待一帧
            mParentGo.SetActive(true);
            yield return new WaitForEndOfFrame();  // 等待一帧
            var rsize = transform.Find("parent").GetComponent<RectTransform>();
            gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rsize.sizeDelta.y);
            var rsize2 = gameObject.GetComponent<LoopListViewItem2>();
            rsize2.ParentListView.OnItemSizeChanged(rsize2.ItemIndex);
        }


        #region 点赞
        /// <summary>
        /// Changes the count and icon before the server replies. The reply's IsZan then overwrites
        /// the local flag, while ZanNum keeps the local change.
        /// </summary>
        private void OnClickZan()
        {
            if (!CanClick)
            {
                return;
            }
            CanClick = false;
            if(mIsmy==1)
            {
                Toast.Show("不可以给自己点赞哦");
                return;
            }
            // IsZan is a string in which "0" means not liked and any other value means liked. The
            // decrement is guarded so a tap never takes ZanNum below 0.
            if (mMyhomework.IsZan.Equals("0"))
            {
                mMyhomework.ZanNum += 1;
                mMyhomework.IsZan = "1";
            }
            else
            {
                if(mMyhomework.ZanNum>0)
                {
                    mMyhomework.ZanNum -= 1;
                }
                mMyhomework.IsZan = "0";                
            }
            SetZanSp();
            new MessageData.ReqZuoYeDianZanMsg( mMyhomework.Id).Send().SetOnComplete(rsp =>
            {
                CanClick = true;
                var tmpRsp = rsp as MessageData.ReqZuoYeDianZan;
                if (null != tmpRsp)
                {
                    // The server's IsZan replaces the locally set value, and the toast follows the
                    // server's answer.
                    mMyhomework.IsZan = tmpRsp.data.IsZan.ToString();
                    if (mMyhomework.IsZan.Equals("1"))
                    {
                        Toast.Show("点赞成功");
                    }
                    else
                    {
                        Toast.Show("取消点赞");
                    }
                }
            }).SetOnFiled(()=>
            {
                CanClick = true;
                Toast.Show("点赞失败");                
            });
        }

        /// <summary>
        /// Shows exactly one of the liked and unliked icons, and displays a negative count as "0".
        /// </summary>
        private void SetZanSp()
        {
            GameObject objImgZan = mBtn_zan.transform.Find("img_zan").gameObject;
            GameObject objImgNoZan = mBtn_zan.transform.Find("img_zan_no").gameObject;
            objImgZan.SetActive(!mMyhomework.IsZan.Equals("0"));
            objImgNoZan.SetActive(mMyhomework.IsZan.Equals("0"));
            if (mMyhomework.ZanNum < 0)
            {
                mText_Zan.text = "0";
            }
            else
            {
                mText_Zan.text = mMyhomework.ZanNum.ToString();
            }
        }
        #endregion

        #region 播放
        private void OnClickPlaySound()
        {
            PlayAudioAlike();
        }

        /// <summary>
        /// Passed to PlayFromUrl as its first callback. It hides the loading indicator and switches
        /// the button to its stop icon.
        /// </summary>
        private void AudioEvent()
        {
            NetLoader.HideNow();
            mObjSoundPlay.SetActive(false);
            mObjSoundStop.SetActive(true);
        }

        /// <summary>
        /// True while this row treats its clip as playing. Each tap flips it, so taps alternate
        /// between play and pause.
        /// </summary>
        bool soundState;
        private void PlayAudioAlike()
        {
            // Stops any music through Utils.StopMusic on both play and pause taps.
            Utils.StopMusic();
            soundState = !soundState;
            if (mMyhomework == null)
            {
                return;
            }
            if (soundState)
            {
                if (!string.IsNullOrEmpty(mMyhomework.NeiRong1))
                {
                    // Before playback starts, every other cached row is reset to its play icon so
                    // that only this row shows stop.
                    mUIMyHomeWorkWindow?.RestOtherAudioState(mIndex);
                    // Plays NeiRong1 from its URL. Both later callbacks restore the play icon and
                    // hide the loader, and the first of them also logs the URL.
                    TSingleton<AudioManager>.Singleton.PlayFromUrl(mMyhomework.NeiRong1, false, AudioEvent, new System.Action(() =>
                    {
                        LogUtils.Log("音频播放失败 = " + mMyhomework.NeiRong1);
                        mObjSoundPlay.SetActive(true);
                        mObjSoundStop.SetActive(false);
                        NetLoader.HideNow();
                    }), () =>
                    {
                        mObjSoundPlay.SetActive(true);
                        mObjSoundStop.SetActive(false);
                        NetLoader.HideNow();
                    });
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(mMyhomework.NeiRong1))
                {
                    TSingleton<AudioManager>.Singleton.Pause(mMyhomework.NeiRong1);
                    mObjSoundPlay.SetActive(true);
                    mObjSoundStop.SetActive(false);
                }
            }            
        }

        /// <summary>
        /// Called by the window for each cached row except the one starting playback; the index
        /// check guards the starting row a second time. Clearing soundState makes the next tap on a
        /// reset row start playback again.
        /// </summary>
        public void RestAudioState(int index)
        {
            if (mIndex != index)
            {
                mObjSoundPlay?.SetActive(true);
                mObjSoundStop?.SetActive(false);
                soundState = false;
            }
        }
        #endregion

        #region 查看大图
        /// <summary>
        /// An empty URL, such as an image slot with no content, is ignored. Otherwise the full
        /// image URL is passed to AdjustImageWindow as its parameter.
        /// </summary>
        private void OnOpenImgClick(string imgUrl)
        {
            LogUtils.Log(" imgUrl = "+imgUrl);
            if (string.IsNullOrEmpty(imgUrl))
            {
                return;
            }
            TSingleton<UIManager>.Singleton.ShowWindow<AdjustImageWindow>(UIWindowType.UI_ADJUST_IMG_WINDOW, imgUrl);
        }
        #endregion
    }
}
