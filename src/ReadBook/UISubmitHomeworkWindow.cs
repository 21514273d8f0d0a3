/*
 * Screen for filling in and submitting one homework task. AfterShow takes the first task and the
 * first earlier submission from GameData and resets the answer state. InitData then builds an
 * ordered row list: instructions, answer input, an optional title plus an image or audio row
 * chosen by WorkType, and the submit button. LoopListView2 renders these rows through
 * OnGetItemByIndex, and the cells write back into the public answer properties. OnSumiBtnClick
 * validates that shared state, sends it with CommonReqUtil, and on success notifies the lesson
 * detail window and closes.
 */
using SolreLor;
using MessageData;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
    
namespace ReadBook
{
    public class UISubmitHomeworkWindow : WWindow
    {
        /// <summary>
        /// Shared answer state that the row cells write and submission reads; AfterShow clears all
        /// of it before InitData reloads any earlier submission.
        /// </summary>
        public string Answer { get; set; } = "";
        /// <summary>
        /// For image tasks these hold the two picture URLs; for audio tasks InitData fills only
        /// ImgUrl1, with the recording URL.
        /// </summary>
        public string ImgUrl1 { get; set; } = "";
        public string ImgUrl2 { get; set; } = "";

        public int VedioTime { get; set; }

        /// <summary>
        /// Loaded only for audio tasks in InitData; any nonzero value blocks submission in
        /// OnSumiBtnClick.
        /// </summary>
        public int TeacherComm { get; set; }

        Text text_titelText;
        UIButtonExtension uibuttonextension_btn_Back;
        Text text_Text;
        private List<HomeworkData> mList = new List<HomeworkData>();

        public LoopListView2 mLoopList;
        private ReqGetBookPlanStudyZuoYeJsonTypes.BookPlanStudyZuoYe mBookPlanStudyZuoye;
        private SubmitHomeworkParam mHomeworkParam;
        private ReqGetBookPlanStudyZuoYeJsonTypes.MyBookPlanStudyZuoYe mMyBookPlanStudyZuoYe;

        private GameObject mAnim;
        private Text mAnimText;
        private bool isstar;

        protected override void InitUI()
        {
            base.InitUI();

            // The permission requests are chained, so each one is asked only after the previous
            // one is granted. A refusal shows a toast and ends the chain, so the later permissions
            // are not requested.
            TSingleton<PermissionManager>.Singleton.ReqPermiss("android.permission.CAMERA", () => {

                TSingleton<PermissionManager>.Singleton.ReqPermiss("android.permission.READ_EXTERNAL_STORAGE", () =>
                {
                    TSingleton<PermissionManager>.Singleton.ReqPermiss("android.permission.WRITE_EXTERNAL_STORAGE", () =>
                    {
                        TSingleton<PermissionManager>.Singleton.ReqPermiss("android.permission.RECORD_AUDIO", () =>
                        {  
                        }, () => { Toast.Show("当前没有麦克风权限,请设置"); });
                    }, () => { Toast.Show("当前没有相册写入权限,请设置"); });
                }, () => { Toast.Show("当前没有相册读取权限,请设置"); });

            }, () => { Toast.Show("当前没有相机权限,请设置");}); 


            text_titelText = transform.Find("parent/titelText").GetComponent<Text>();
            uibuttonextension_btn_Back = transform.Find("parent/top/btn_Back").GetComponent<UIButtonExtension>();
            text_Text = transform.Find("parent/top/Text").GetComponent<Text>();
            mLoopList = transform.Find("parent/ScrollView").GetComponent<LoopListView2>();
            // Marking the list as not initialised makes the first UpdateLoopView call InitListView
            // instead of refreshing.
            mLoopList.mListViewInited = false;

            mAnim = transform.Find("parent/Anim").gameObject;
            mAnimText = transform.Find("parent/Anim/Text").GetComponent<Text>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            uibuttonextension_btn_Back.onClick.AddListener(() => {
                ToBack();
            });

        }

        protected override void AfterShow()
        {

            base.AfterShow();
            Utils.StopMusic();
            // Each early return before the reset below leaves the row list and answer properties
            // from the previous showing as they were.
            if (GameData.Singleton.GetBookPlanStudyRenWu == null || GameData.Singleton.GetBookPlanStudyRenWu.data==null)
            {
                LogUtils.Log("GetBookPlanStudyRenWu is null");
                return;
            }
            mBookPlanStudyZuoye = null;
            var tmpBookPlanStudyZuoYeList = GameData.Singleton.GetBookPlanStudyRenWu.data.BookPlanStudyZuoYe;
            if (tmpBookPlanStudyZuoYeList == null || tmpBookPlanStudyZuoYeList.Count == 0)
            {
                LogUtils.Log(" GameData.Singleton.GetBookPlanStudyRenWu.data.BookPlanStudyZuoYe is null");
                return;
            }
            // Only the first task is used; with two tasks in the list, the second is never shown.
            mBookPlanStudyZuoye = tmpBookPlanStudyZuoYeList[0];
            if (mBookPlanStudyZuoye == null) {
                LogUtils.Log("mBookPlanStudyZuoye is null");
                return;
            }

            mMyBookPlanStudyZuoYe = null;
            var temMyBookPlanStudyZuoYeList = GameData.Singleton.GetBookPlanStudyRenWu.data.MyBookPlanStudyZuoYe;
            // A missing earlier submission is not an error: mMyBookPlanStudyZuoYe stays null and
            // InitData starts from empty answers.
            if (temMyBookPlanStudyZuoYeList != null && temMyBookPlanStudyZuoYeList.Count != 0)
            {
                mMyBookPlanStudyZuoYe = temMyBookPlanStudyZuoYeList[0];
            }

            mHomeworkParam = null; 
            // The cast yields null for a missing parameter or one of another type, and the window
            // then stops before building rows.
            mHomeworkParam = mParam as SubmitHomeworkParam;
            if (mHomeworkParam == null)
            {
                LogUtils.Log("mBookPlanStudyRenWu is null");
                return;
            }
            // Cleared before InitData so values from a previous homework never carry over;
            // InitData overwrites them only from a saved submission.
            Answer = "";
            ImgUrl1 = "";
            ImgUrl2 = "";
            VedioTime = 0;
            TeacherComm = 0;

            InitData();

            text_Text.text = mHomeworkParam.BookInfo.BookPlanName;

            UpdateLoopView();
        }

        private void InitData()
        {
            if (mList == null)
            {
                mList = new List<HomeworkData>();
            }

            mList.Clear();

            // Row order is fixed: instructions first, answer input second, any media rows next,
            // and the submit button last.
            mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.TEXT, Content = mBookPlanStudyZuoye.ZuoYeShuoMing });

            string tmpAnswer = "";
            if (mMyBookPlanStudyZuoYe != null)
            {
                tmpAnswer = mMyBookPlanStudyZuoYe.ZuoYeContent;
                Answer = tmpAnswer;
            }
            mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.INPUT, Content = tmpAnswer });

            // WorkType is an integer cast to HOMETYPE. VEDIO and any value outside IMAGE and AUDIO
            // add no media rows, leaving only the text, input and button rows.
            var workType = (HOMETYPE)mBookPlanStudyZuoye.WorkType;

            switch (workType)
            {

                case HOMETYPE.IMAGE:
                    
                    // Title rows carry no content; they only select a heading prefab in
                    // OnGetItemByIndex.
                    mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.TITLE1});

                    string tmpImage1Url = "";
                    string tmpImage2Url = "";
                    if (mMyBookPlanStudyZuoYe != null)
                    {
                        tmpImage1Url = mMyBookPlanStudyZuoYe.NeiRong1;
                        tmpImage2Url = mMyBookPlanStudyZuoYe.NeiRong2;
                    }
                    ImgUrl1 = tmpImage1Url;
                    ImgUrl2 = tmpImage2Url;
                    mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.IMAGE, ImgContent1 = tmpImage1Url, ImgContent2= tmpImage2Url });

                    break;
                case HOMETYPE.AUDIO:

                    mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.TITLE2});

                    string tmpAudioUrl = "";
                    if (mMyBookPlanStudyZuoYe != null)
                    {
                        tmpAudioUrl = mMyBookPlanStudyZuoYe.NeiRong1;
                        VedioTime = mMyBookPlanStudyZuoYe.VoiceLen;
                        TeacherComm = mMyBookPlanStudyZuoYe.TeacherComm;
                    }
                    ImgUrl1 = tmpAudioUrl;
                    mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.AUDIO, ImgContent1 = tmpAudioUrl, VedioTime= VedioTime });
                    
                    break;
                case HOMETYPE.VEDIO:

                    break;
            }

            // For an audio task the list ends up with five rows: TEXT, INPUT, TITLE2, AUDIO, BTN.
            mList.Add(new HomeworkData { HOMETYPE = HOMETYPE.BTN });
        }

        private void UpdateLoopView()
        {
            // The first showing creates the list. Later showings refresh the visible cells when
            // the row count is unchanged, or set a new count when it differs. Because ToBack sets
            // the count to 0, a reopened window normally takes the SetListItemCount branch.
            if (!mLoopList.mListViewInited)
            {
                mLoopList.InitListView(mList.Count, OnGetItemByIndex);
            }
            else
            {
                if (mLoopList.ItemTotalCount == mList.Count)
                {
                    mLoopList.RefreshAllShownItem();
                }
                else
                {
                    mLoopList.SetListItemCount(mList.Count);
                }
            }
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // An out-of-range index or a null row returns null, so no cell is created for it.
            if (index < 0 || index >= mList.Count)
            {
                return null;
            }

            HomeworkData mHomeworkData = mList[index];

            if (mHomeworkData == null)
            {
                return null;
            }

            LoopListViewItem2 item = null;

            // Each row type maps to a prefab name. Rows that need behaviour also get an item
            // script through WObject.Create, which is passed this window so the cell can write
            // back into the answer properties.
            switch (mHomeworkData.HOMETYPE)
            {
                case HOMETYPE.TITLE1:
                    item = loopList.NewListViewItem("item_3");
                    break;
                case HOMETYPE.TITLE2:
                    item = loopList.NewListViewItem("item_7");
                    break;
                case HOMETYPE.IMAGE:
                    item = loopList.NewListViewItem("item_4");
                    WObject.Create<HomeworkImageItem>(item.gameObject).SetContent(index, mHomeworkData, this);
                    break;
                case HOMETYPE.AUDIO:
                    item = loopList.NewListViewItem("item_6");
                    WObject.Create<HomeworkAudioItem>(item.gameObject).SetContent(index, mHomeworkData, this);
                    break;
                case HOMETYPE.INPUT:
                    item = loopList.NewListViewItem("item_2");
                    WObject.Create<HomeworkInputItem>(item.gameObject).SetContent(index, mHomeworkData, this);
                    break;
                case HOMETYPE.BTN:
                    item = loopList.NewListViewItem("item_5");
                    WObject.Create<HomeworkBtnItem>(item.gameObject).SetContent(index, mHomeworkData, this);
                    break;
                case HOMETYPE.TEXT:
                    item = loopList.NewListViewItem("item_1");
                    WObject.Create<HomeworkTextItem>(item.gameObject).SetContent(index, mHomeworkData, this);
                    break;
                case HOMETYPE.VEDIO:
                    break;
                default:
                    item = loopList.NewListViewItem("item_3");
                    break;
            }

            return item;
        }


        public override void ToBack()
        {

            if (mLoopList != null)
            {
                mLoopList.SetListItemCount(0);
            }
            // Stops any playback before leaving, matching the stop in AfterShow.
            Utils.StopMusic();
            base.ToBack();
        }

        public void OnSumiBtnClick()
        {
            // Checks run in order: media for the task type, then the typed answer, then grading,
            // then an active recording. The first failed check shows a toast and nothing is sent.
            // For example, an image task with only ImgUrl2 set passes, because it needs at least
            // one of the two URLs.
            switch ((HOMETYPE)mBookPlanStudyZuoye.WorkType)
            {
                case HOMETYPE.IMAGE:
                    if ((string.IsNullOrEmpty(ImgUrl1)) && (string.IsNullOrEmpty(ImgUrl2)))
                    {
                        Toast.Show("请上传作业图片");
                        return;
                    }
                    break;
                case HOMETYPE.AUDIO:
                    if (string.IsNullOrEmpty(ImgUrl1))
                    {
                        Toast.Show("请上传你的语音描述");
                        return;
                    }
                    break;
                case HOMETYPE.VEDIO:
                    
                    break;
            }

            if (string.IsNullOrEmpty(Answer))
            {
                Toast.Show("请填写你的精彩描述");
                return ;
            }

            if (TeacherComm != 0)
            {
                Toast.Show("作业已经批改完成 不能再次提交哦");
                return;
            }

            if (Client.UniMic.Mic.Singleton.IsRecording)
            {
                Toast.Show("正在录音 请稍等一下再提交");
                return;
            }
            // This code reacts only to success: it shows a toast, tells UILessonDetailWindow to
            // refresh that book info, then closes through ToBack.
            CommonReqUtil.ReqZuoYeShangChuanMsg(mHomeworkParam.CourseData.ID,
                mHomeworkParam.Book.ID, mHomeworkParam.BookInfo.Id, 
                mBookPlanStudyZuoye.WorkType, Answer, 
                ImgUrl1, ImgUrl2, VedioTime,
                () => {

                    Toast.Show("作业上传成功");

                    TSingleton<UIManager>.Singleton.SendMsg<UILessonDetailWindow>(UIWindowType.KEY_UPDATE_BOOKINFO_DETAIL_END, mHomeworkParam.BookInfo.Id);

                    ToBack();
                });
        }

        /// <summary>
        /// Shows or hides the loading overlay; a null or empty des falls back to the default
        /// loading text.
        /// </summary>
        public void SetShow(bool isShow,string des=null)
        {
            if (mAnim != null)
            {
                mAnim.SetActive(isShow);
            }

            if (mAnimText != null)
            {
                mAnimText.text = string.IsNullOrEmpty(des) ? "加载中..." : des;
            }
        }

        /// <summary>
        /// Returns false without calling ToBack or the base handler.
        /// </summary>
        public override bool OnEscPress()
        {
            return false;
        }
    }
}
