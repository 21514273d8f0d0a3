/*
 * A list row that shows one audio entry's number, name and duration and, when clicked, makes that
 * entry the only selected one and passes its URL to the audio player window. InitUI looks up the
 * child widgets, starts the ring animations and wires the click, and InitItem then binds the row
 * to an entry. InitItem must run before the first click, because the click handler reads the
 * fields it sets. The selection lives in the Isselect flags of the shared entry list, so other
 * rows show the change only when InitItem binds them again. AudioPayerParams is a plain holder of
 * values with no behaviour.
 */
using SolreLor;
using MessageData;
using Spine.Unity;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ReadBook
{
    public class ItemAudioName : WObject
    {
        /// <summary>
        /// 序号
        /// </summary>
        Text mTimerNumber;

        /// <summary>
        /// 音频名
        /// </summary>
        Text mTimerName;

        /// <summary>
        /// 时间
        /// </summary>
        Text mTimeText;


        /// <summary>
        /// 选中的动画
        /// </summary>
        GameObject mAnimationObj;

        /// <summary>
        /// 1圈动画
        /// </summary>
        GameObject mAniamtion;

        /// <summary>
        /// 2圈动画
        /// </summary>
        GameObject mAniamtion01;

        /// <summary>
        /// 3圈动画
        /// </summary>
        GameObject mAniamtion02;

        /// <summary>
        /// 外部传入的点击其他Item时 将发钱Item隐藏的对象
        /// </summary>
        List<UnityEngine.GameObject> mObject;

        /// <summary>
        /// 列表的 Item 下标对应 song
        /// </summary>
        int mIndex;

        /// <summary>
        /// 音频地址
        /// </summary>
        string mAudioUrl;

        /// <summary>
        /// 音频列表
        /// </summary>
        List<BookYinPin> mAudioList;

        /// <summary>
        /// 音频
        /// </summary>
        BookYinPin mBOOKAudio;

        protected override void InitUI()
        {
            base.InitUI();
            mTimerNumber = transform.Find("RecordsConsumption/TimerNumber").GetComponent<Text>();
            mTimerName = transform.Find("RecordsConsumption/TimerName").GetComponent<Text>();
            mTimeText = transform.Find("RecordsConsumption/timer/TimeText").GetComponent<Text>();
            mAnimationObj = transform.Find("RecordsConsumption/AnimationObj").gameObject;
            mAniamtion = transform.Find("RecordsConsumption/AnimationObj/Aniamtion").gameObject;
            mAniamtion01 = transform.Find("RecordsConsumption/AnimationObj/Aniamtion01").gameObject;
            mAniamtion02 = transform.Find("RecordsConsumption/AnimationObj/Aniamtion02").gameObject;
            // The three rings pulse forever at different sizes and speeds: 1.3 times over 0.3
            // seconds, 1.5 over 0.4 and 1.7 over 0.6. The tweens start here whether or not
            // mAnimationObj is visible.
            LeanTween.scale(mAniamtion, Vector3.one * 1.3f, 0.3f).setLoopPingPong();
            LeanTween.scale(mAniamtion01, Vector3.one * 1.5f, 0.4f).setLoopPingPong();
            LeanTween.scale(mAniamtion02, Vector3.one * 1.7f, 0.6f).setLoopPingPong();
            // The root object must carry a UIButtonExtension, or GetComponent yields null and this
            // line throws.
            transform.GetComponent<UIButtonExtension>().onClick.AddListener(OnSeletObj);
        }
        /// <summary>
        /// Every field the click handler reads is set here, so a row that is never bound will fail
        /// when clicked.
        /// </summary>
        public void InitItem(int index, BookYinPin bookYin, List<UnityEngine.GameObject> obj, List<BookYinPin> AudioList)
        {
            mTimerName.text = bookYin.Name;
            // Both branches set both widgets, so a reused row never keeps the number or animation
            // state of the entry it showed before. A selected row shows the animation in place of
            // its number.
            if (bookYin.Isselect == true)
            {
                mTimerNumber.gameObject.SetActive(false);
                mAnimationObj.SetActive(true);
            }
            else
            {

                mTimerNumber.gameObject.SetActive(true);
                mAnimationObj.SetActive(false);
            }
            // The number is padded to two digits: index 0 shows "01", index 8 shows "09" and index
            // 9 shows "10". Numbers of three or more digits are shown unpadded.
            if ((index + 1).ToString().Length == 1)
            {
                mTimerNumber.text = StringUtils.LinkText("0", (index + 1).ToString());
            }
            else
            {
                mTimerNumber.text = (index + 1).ToString();
            }

            mTimeText.text = bookYin.ShiChang;
            mObject = obj;
            mIndex = index;
            mAudioUrl = bookYin.Url;
            mAudioList = AudioList;
            mBOOKAudio = bookYin;
        }

        /// <summary>
        /// 点击选中对应的 音频时
        /// </summary>
        void OnSeletObj()
        {
            // This row cannot reach the other rows directly, so it hides each object the caller
            // supplied.
            for (int i = 0; i < mObject.Count; i++)
            {
                mObject[i].gameObject.SetActive(false);
            }
            // Clearing the flag on the whole shared list before setting this entry's flag leaves
            // exactly one entry selected.
            for (int i = 0; i < mAudioList.Count; i++)
            {
                mAudioList[i].Isselect = false;
            }
            mBOOKAudio.Isselect = true;
            mTimerNumber.gameObject.SetActive(false);
            mAnimationObj.SetActive(true);
            // If the lookup yields null, the selection and visuals still change but no URL is
            // passed on.
            UIAudioPayersWindow audio = UIManager.Singleton.GetWindow<UIAudioPayersWindow>(UIWindowType.UI_AUDIO_PLAYERS_WINDOW);
            if (audio != null)
            {
                audio.InitAudioUrl(mAudioUrl);
            }

        }
    }

    /// <summary>
    /// 播放参数面板
    /// </summary>
    public class AudioPayerParams
    {
        /// <summary>
        /// 绘本面板
        /// </summary>
        public String bookImageURl;
        /// <summary>
        /// 绘本名面板
        /// </summary>
        public string booknameText;
        /// <summary>
        /// 音频列表
        /// </summary>
        public List<BookYinPin> BookYinPins;
        
        /// <summary>
        /// 是否分享
        /// </summary>
        public bool IsShare;
        /// <summary>
        /// 免费任务标题
        /// </summary>
        public String MianFeiTitle;

        /// <summary>
        /// 免费任务缩略图
        /// </summary>
        public String MianFeiImg;

        /// <summary>
        /// 免费任务描述
        /// </summary>
        public String MianFeiContent;
        /// <summary>
        /// 绘本id
        /// </summary>
        public String BOOKID;
        //学号
        public string StudentNum;
    }
}
