/*
 * Records, plays back and uploads one voice answer for the homework submission window. SetContent
 * must run first, because every handler reads the window reference, and handlers that check its
 * TeacherComm refuse to change anything once it is nonzero. The visible buttons work as a state
 * machine: while recording, only the stop-record button shows; when stopped or loaded, record,
 * re-record and play show; while playing, pause replaces play. One timer drives the recording
 * countdown and another the playback countdown, both on the seconds labels. Every stop of a
 * recording starts an upload whose resulting URL is stored in the window's ImgUrl1.
 */
using Client;
using Client.UniMic;
using GFramework;
using SolreLor;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
    public class HomeworkAudioItem : WObject
    {
        private UIButtonExtension mRecordBtn;
        private UIButtonExtension mPauseRecordBtn;
        private Text text_SecondText4;
        private UIButtonExtension mPlayBtn;
        private Text text_SecondText6;
        private UIButtonExtension mPauseBtn;
        private Text text_SecondText8;
        private UIButtonExtension mReRecordBtn;
        private Text text_SecondText10;
        private int mIndex;
        private HomeworkData mHomeworkData;
        private UISubmitHomeworkWindow mUIHomeworkWindow;
        private string CurrentAudio;
        private TimeLine mRecordTimeline;
        private TimeLine mPlayTimeline;
        /// <summary>
        /// Length in seconds shown on the play and pause labels. It starts from the window's
        /// VedioTime, takes the record timer's Clockwise value on each tick while recording, and is
        /// written back to VedioTime when recording stops.
        /// </summary>
        private int CurrentTime;
        /// <summary>
        /// Number of upload attempts since the last recording stop. It is reset there and raised at
        /// the start of each DownLoaderFile call, and the failure handler compares it against 3.
        /// </summary>
        private int mFailCount;
        /// <summary>
        /// Upload closure that captures the path of the last recording, kept in a field so the
        /// retry dialog can run the same upload again.
        /// </summary>
        private Action UplodeAction;

        protected override void InitUI()
        {
            base.InitUI();
            // Each lookup assumes a child with exactly this name exists; if one is missing, Find
            // returns null and the chained GetComponent call throws.
            mRecordBtn = transform.Find("RecordBtn").GetComponent<UIButtonExtension>();
            mPauseRecordBtn = transform.Find("PauseRecordBtn").GetComponent<UIButtonExtension>();
            text_SecondText4 = transform.Find("PauseRecordBtn/SecondText").GetComponent<Text>();
            mPlayBtn = transform.Find("PlayBtn").GetComponent<UIButtonExtension>();
            text_SecondText6 = transform.Find("PlayBtn/SecondText").GetComponent<Text>();
            mPauseBtn = transform.Find("PauseBtn").GetComponent<UIButtonExtension>();
            text_SecondText8 = transform.Find("PauseBtn/SecondText").GetComponent<Text>();
            mReRecordBtn = transform.Find("ReRecordBtn").GetComponent<UIButtonExtension>();
            text_SecondText10 = transform.Find("ReRecordBtn/SecondText").GetComponent<Text>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            this.mRecordBtn.onClick.AddListener(OnRecordClick);
            this.mPauseRecordBtn.onClick.AddListener(OnPauseRecordBtnClick);
            this.mPlayBtn.onClick.AddListener(OnPlayClick);
            this.mPauseBtn.onClick.AddListener(OnPauseClick);
            this.mReRecordBtn.onClick.AddListener(OnReRecordBtnClick);


        }

        /// <summary>
        /// Binds this item to a homework entry and its window and resets the buttons. Both fields
        /// are assigned before the null checks, so a null argument logs and returns with the labels
        /// and buttons left as they were.
        /// </summary>
        public void SetContent(int index, HomeworkData homework, UISubmitHomeworkWindow uIHomeworkWindow)
        {
            mIndex = index;
            mHomeworkData = homework;
            mUIHomeworkWindow = uIHomeworkWindow;
            if (mHomeworkData == null)
            {
                LogUtils.Log("mHomeworkData is null");
                return;
            }

            if (uIHomeworkWindow == null)
            {
                LogUtils.Log("uIHomeworkWindow is null");
                return;
            }
            CurrentAudio = "";
            // A non-empty stored value means an earlier recording exists, so the branch below
            // shows play and re-record next to record; an empty one leaves only record visible.
            CurrentAudio = mHomeworkData.ImgContent1;
            // Both seconds labels start from the window's VedioTime, the length stored by the last
            // finished recording.
            CurrentTime = mUIHomeworkWindow.VedioTime;
            //录音时间=默认时间
            text_SecondText6.text = StringUtils.AddText((CurrentTime).ToString(), "''");
            text_SecondText8.text = StringUtils.AddText((CurrentTime).ToString(), "''");
            if (!string.IsNullOrEmpty(CurrentAudio))
            {
                mPlayBtn.gameObject.SetActive(true);
                mRecordBtn.gameObject.SetActive(true);
                mPauseBtn.gameObject.SetActive(false);
                mReRecordBtn.gameObject.SetActive(true);
                mPauseRecordBtn.gameObject.SetActive(false);
            }
            else
            {
                mRecordBtn.gameObject.SetActive(true);
                mPauseBtn.gameObject.SetActive(false);
                mReRecordBtn.gameObject.SetActive(false);
                mPlayBtn.gameObject.SetActive(false);
                mPauseRecordBtn.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// 录音
        /// </summary>
        public void OnRecordClick()
        {
            // Refuses to start without microphone permission or after grading. Otherwise it starts
            // the microphone only if it is not already running, so a second click does not restart
            // a recording in progress.
            if (TSingleton<PermissionManager>.Singleton.HasAuth("android.permission.RECORD_AUDIO") == false)
            {
                Toast.Show("当前没有麦克风权限,请设置");
                return;
            }
            if (mUIHomeworkWindow.TeacherComm != 0)
            {
                Toast.Show("作业已经批改完成 不能再次提交哦");
                return;
            }
            Toast.Show("开始录音");
            if (!Mic.Singleton.IsRecording)
                Mic.Singleton.StartRecording();
            // While recording, only the stop-record button stays visible, so play and re-record
            // cannot interrupt the microphone.
            mPauseRecordBtn.gameObject.SetActive(true);
            mRecordBtn.gameObject.SetActive(false);
            mPauseBtn.gameObject.SetActive(false);
            mReRecordBtn.gameObject.SetActive(false);
            mPlayBtn.gameObject.SetActive(false);
            // The previous record timer is unregistered first, so an old countdown cannot keep
            // writing the label or stop the new recording.
            if (mRecordTimeline != null)
            {
                TimerManager.UnRegister(mRecordTimeline);
            }
            // Registers a 60-second timer that ticks once a second; each tick shows Countdown on
            // the stop-record label and copies Clockwise into CurrentTime. The end check runs
            // before that copy, so when the timer expires, OnPauseRecordBtnClick sees the value
            // from the previous tick.
            mRecordTimeline = TimerManager.Register(60, (TimeLine tl) =>
            {
                //录音显示时间
                text_SecondText4.text = StringUtils.AddText(tl.Countdown.ToString(), "''");
                if (tl.IsEnd())
                {
                    OnPauseRecordBtnClick();
                }
                CurrentTime = (int)tl.Clockwise;
            }, true);
            mRecordTimeline.CallbackInterval = 1; //倒计时间隔

        }


        /// <summary>
        /// 结束录音
        /// </summary>
        public void OnPauseRecordBtnClick()
        {
            // Ends a recording and runs the steps in this order: stop the microphone, switch to
            // the stopped button set, pause and drop the record timer, store the length in the
            // window, reset the retry count, then upload.
            if (mUIHomeworkWindow.TeacherComm != 0)
            {
                Toast.Show("作业已经批改完成 不能再次提交哦");
                return;
            }
            if (Mic.Singleton.IsRecording)
            {   //停止录音
                // The path returned by StopRecording replaces CurrentAudio. If the microphone was
                // not recording, the previous CurrentAudio is kept and gets the prefix below.
                CurrentAudio = Mic.Singleton.StopRecording();
            }
            Toast.Show("录音结束");
            var localPath = CurrentAudio;
            // The prefixed path is what PlayFromUrl and the FileDownLoader in DownLoaderFile
            // receive.
            localPath = StringUtils.LinkText("file://", localPath);
            CurrentAudio = localPath;
            LogUtils.Log(" CurrentAudio = " + CurrentAudio);
            mRecordBtn.gameObject.SetActive(true);
            mReRecordBtn.gameObject.SetActive(true);
            mPlayBtn.gameObject.SetActive(true);
            mPauseBtn.gameObject.SetActive(false);
            mPauseRecordBtn.gameObject.SetActive(false);
            //播放暂停
            if (mRecordTimeline != null)
            {
                mRecordTimeline.Pause();//暂停
                TimerManager.UnRegister(mRecordTimeline);
            }

            // The window keeps the length, so a later SetContent reads it back into the labels.
            mUIHomeworkWindow.VedioTime = CurrentTime;

            text_SecondText6.text = StringUtils.AddText((CurrentTime).ToString(), "''");
            text_SecondText8.text = StringUtils.AddText((CurrentTime).ToString(), "''");
            // A new recording restarts the retry budget from zero.
            mFailCount = 0;
            // The closure captures this call's localPath, so a retry from the failure dialog
            // uploads the same file even if CurrentAudio has changed since.
            UplodeAction = () =>
            {
                MethodManager.Singleton.DoCoroutine(DownFile(localPath));
            };
            UplodeAction?.Invoke();
        }

        /// <summary>
        /// Waits 0.1 seconds and then uploads; it runs as a coroutine started through
        /// MethodManager.
        /// </summary>
        IEnumerator DownFile(string localPath)
        {
            yield return new WaitForSeconds(0.1f);
            DownLoaderFile(localPath);
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void OnPauseClick()
        {
            // Stops playback, drops the playback timer and puts the full length back on both
            // labels. This handler has no TeacherComm check, so it still works after grading.
            if (AudioManager.Singleton.IsPlay(CurrentAudio))
            {   //暂停播放
                AudioManager.Singleton.Stop(CurrentAudio, false);
            }
            //播放暂停
            if (mPlayTimeline != null)
            {
                TimerManager.UnRegister(mPlayTimeline);
            }

            text_SecondText6.text = StringUtils.AddText((CurrentTime).ToString(), "''");
            text_SecondText8.text = StringUtils.AddText((CurrentTime).ToString(), "''");
            mPlayBtn.gameObject.SetActive(true);
            mPauseBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Discards the current take: stops playback and any recording (the recorder's returned
        /// path is ignored), cancels both timers and leaves only the record button visible.
        /// CurrentAudio itself is not cleared here.
        /// </summary>
        public void OnReRecordBtnClick()
        {
            if (mUIHomeworkWindow.TeacherComm != 0)
            {
                Toast.Show("作业已经批改完成 不能再次提交哦");
                return;
            }
            if (AudioManager.Singleton.IsPlay(CurrentAudio))
            {   //暂停播放
                AudioManager.Singleton.Stop(CurrentAudio, false);
            }
            //播放暂停
            if (mRecordTimeline != null)
            {
                TimerManager.UnRegister(mRecordTimeline);
            }
            mRecordBtn.gameObject.SetActive(true);   //录音开启
            if (Mic.Singleton.IsRecording)
                Mic.Singleton.StopRecording();

            mPauseBtn.gameObject.SetActive(false);
            mReRecordBtn.gameObject.SetActive(false);
            mPlayBtn.gameObject.SetActive(false);
            mPauseRecordBtn.gameObject.SetActive(false);
            if (mPlayTimeline != null)
            {
                TimerManager.UnRegister(mPlayTimeline);
            }
        }

        /// <summary>
        /// 播放音乐
        /// </summary>
        public void OnPlayClick()
        {
            // Plays CurrentAudio with PlayFromUrl and passes three callbacks in order: the first
            // starts the playback countdown, the second logs the failed path and restores the
            // labels, and the third restores the play button, the pause button and the labels.
            if (mUIHomeworkWindow.TeacherComm != 0)
            {
                Toast.Show("作业已经批改完成 不能再次提交哦");
                return;
            }
            // A click while this clip is already playing only shows a toast and returns, so
            // playback is never started twice.
            if (AudioManager.Singleton.IsPlay(CurrentAudio))
            {
                Toast.Show("准备播放音频中...");
                return;
            }
            mPlayBtn.gameObject.SetActive(false);
            mPauseBtn.gameObject.SetActive(true);

            if (!string.IsNullOrEmpty(CurrentAudio))
            {
                Toast.Show("准备播放音频中...");
                AudioManager.Singleton.PlayFromUrl(CurrentAudio, false, () =>
                 {
                     mUIHomeworkWindow.SetShow(false);
                     //播放暂停
                     if (mPlayTimeline != null)
                     {
                         TimerManager.UnRegister(mPlayTimeline);
                     }
                     // The countdown is registered for CurrentTime - 1 seconds and ticks once a
                     // second; for example, a 10-second recording registers 9.
                     mPlayTimeline = TimerManager.Register(CurrentTime - 1, (TimeLine tl) =>
                     {
                         text_SecondText6.text = StringUtils.AddText(tl.Countdown.ToString(), "''");
                         text_SecondText8.text = StringUtils.AddText(tl.Countdown.ToString(), "''");
                         if (tl.IsEnd())
                         {
                             mUIHomeworkWindow.SetShow(false);
                             //播放完成
                         }
                     }, true);
                     mPlayTimeline.CallbackInterval = 1; //倒计时间隔
                 }, () =>
                 {
                     mUIHomeworkWindow.SetShow(false);
                     if (mPlayTimeline != null)
                     {
                         TimerManager.UnRegister(mPlayTimeline);
                     }
                     LogUtils.Log("音频播放失败 = " + CurrentAudio);
                     text_SecondText6.text = StringUtils.AddText((CurrentTime).ToString(), "''");
                     text_SecondText8.text = StringUtils.AddText((CurrentTime).ToString(), "''");
                 }, () =>
                 {
                     mUIHomeworkWindow.SetShow(false);
                     mPlayBtn.gameObject.SetActive(true);
                     mPauseBtn.gameObject.SetActive(false);
                     if (mPlayTimeline != null)
                     {
                         TimerManager.UnRegister(mPlayTimeline);
                     }
                     text_SecondText6.text = StringUtils.AddText((CurrentTime).ToString(), "''");
                     text_SecondText8.text = StringUtils.AddText((CurrentTime).ToString(), "''");
                 }, 0f, AudioManager.AudioType.NotMute);
            }
            else
            {
                // Without a path nothing is played; the window's SetShow(false) is the only call
                // made.
                mUIHomeworkWindow.SetShow(false);
            }
        }


        /// <summary>
        /// 上传音频进度
        /// </summary>
        /// <param name="localPath"></param>
        public void DownLoaderFile(string localPath)
        {
            // Uploads in two stages: FileDownLoader reads the bytes at localPath, then FileTools
            // posts them to URLS.URL_UploadYinYue. When the JSON reply has a non-empty files
            // value, Utils.GetUpLoadURL turns it into the URL stored in the window's ImgUrl1.
            mUIHomeworkWindow.SetShow(true, "音频上传中...");
            // The count is raised before the request, so each retry from the dialog adds one more
            // attempt.
            mFailCount += 1;
            LogUtils.Log("localPath = " + localPath);
            var httper2 = DownLoaderTools.Create<FileDownLoader>();
            httper2.DownLoad(localPath, (string name, byte[] bytes) =>
            {
                TSingleton<FileTools>.Singleton.UploadFiles(URLS.URL_UploadYinYue, bytes, localPath, (string res) =>
                {
                    // An empty reply only hides the status, and ImgUrl1 keeps its previous value.
                    if (string.IsNullOrEmpty(res))
                    {
                        mUIHomeworkWindow.SetShow(false);
                        return;
                    }
                    mUIHomeworkWindow.SetShow(false);
                    var uploadResult = JsonMapper.ToObject<MessageData.UpLoadResult>(res);
                    if (uploadResult == null) return;

                    if (string.IsNullOrEmpty(uploadResult.files)) return;

                    string path = Utils.GetUpLoadURL(uploadResult.files);
                    mUIHomeworkWindow.ImgUrl1 = path;

                }, () =>
                {
                    Toast.Show("上传失败");
                    // The retry dialog appears only while mFailCount is below 3, which is after
                    // the first and second failed attempts but not after the third.
                    if (mFailCount < 3)
                    {
                        DialogBox.Show(DIALOG_BOTTON_TYPE.YESORNOORCANCLE, new DialogBoxCallback((type, param) =>
                        {
                            if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                            {
                                // Confirming runs UplodeAction again, which goes back through
                                // DownFile and this method with the same path.
                                UplodeAction?.Invoke();
                            }
                        }), "温馨提醒", "上传音频作业失败，确实重新提交", "确定", "取消");
                    }
                    mUIHomeworkWindow.SetShow(false);
                }, (string pro) =>
                {
                    // While the upload runs, the progress text from FileTools is shown in the
                    // window's status message.
                    mUIHomeworkWindow.SetShow(true, StringUtils.LinkText("音频上传中", pro, "..."));
                });

            }, (string name, float progress) =>
            {

            }, (string des) =>
            {
                // If reading the local file fails, the status is hidden, with no toast and no
                // retry offered.
                mUIHomeworkWindow.SetShow(false);
            });
        }
    }

}
