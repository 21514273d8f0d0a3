/*
 * Plays a book's audio playlist through the scene's shared AudioSource named "Audio Source",
 * driven by an AudioPayerParam passed as the window parameter. AfterShow copies the entries, then
 * calls Onfresh to pick the current index from the given URL and start playback, then InitTemplate
 * to build one clickable row per entry. Track changes go through PlaySong, which runs
 * DelayPlayAudio as a coroutine: next and previous wrap around the list, and loading fetches the
 * track with UnityWebRequest from a cached copy in the temp folder or from its URL, caches the
 * bytes and plays the clip. Update refreshes the time labels and slider, rotates the cover while
 * playing, and advances when the played-time label equals the total. Returning aborts any download
 * and hands the AudioSource and current index back to the audio list window.
 */
using SolreLor;
using RenderHeads.Media.AVProVideo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 音频播放界面2
    /// </summary>
    public class AudioPayerParam
    {
        public string bookImageURl;
        public string courseBookID;
        public string AudioNameText;
        public string audioUrl;
        public bool PlayAudioType;
        public List<MessageData.BookYinPin> BookYinPins;
    }
    public class UIAudioPayerWindow :WWindow, IUpdateInterface
    {
        /// <summary>
        /// True makes the next AudioPlayAudio load the current track afresh (CURRENT); false makes
        /// it resume the loaded clip. AudioPlayAudio resets it to false after use.
        /// </summary>
        bool mBtnFlag;
        /// <summary>
        /// Index into the parallel mFileNameList and mFileNameArray lists.
        /// </summary>
        int mCurrentNum = 0; //当前播放下标
        int mCurrentHour;   //播放时
        int mCurrentMinute;	//播放分
        int mCurrentSecond;	//播放秒
        int mClipHour; //总时
        int mClipMinute;	//总分
        int mClipSecond;    //总秒
        /// <summary>
        /// Degrees per second the cover mask turns in Update: 45 while playing, 0 while paused or
        /// loading.
        /// </summary>
        float mRotatSpeed = 0f;   //旋转速度

        Coroutine m_PlayAudio;
        Text mAudioName;        // 音频显示名称
        Button mBtnNext;        //下一首
        Button mBtnPrev;        //上一首
        Button mBtnPlay;		//播放按钮
        Button mBtnStop;        //暂停按钮
        AudioSource mAudioSource;       //主音频
        Transform mMask;        //旋转图
        RawImage mBookVicoe;     //遮罩图
        /// <summary>
        /// Filled together with mFileNameArray in Onfresh from the same entries, so one index means
        /// the same track in both lists.
        /// </summary>
        List<string> mFileNameList;     //存放文件原名
        List<string> mFileNameArray;    //存放文件显示名称 
        /// <summary>
        /// One row per entry, in list order, so row i matches mBookYinPins[i].
        /// </summary>
        List<Transform> mPlayObjType;   //存放音频是否播放的脚标
        //播放时间
        Text mAudioTimeText;    //播放时间
        Text mTotalDurationTimeText;    //总时间
        Slider mAudioTimeSlider;    //音频播放滑条
        //目录
        Transform mPlaylistPanel;
        Transform mTemplate;
        string mUrlAudioTemPlate;//点击播放的Url
        string mBgNameAudio;    //点击播放的Url显示
        string mBookImage;  //图片Url
        string mCourseBookIDTemPlate;//课本ID
        List<MessageData.BookYinPin> mBookYinPins;//需要传进来的显示数据
        /// <summary>
        /// Countdown in seconds to the next slider refresh, reset to 0.25 after each refresh.
        /// </summary>
        float mTimer;

        Button mBtn_back;      //返回按钮
        Button mDirectoryButton;    //目录
        Button mPackList;      //收起目录按钮

        Text mProgress;

        GameObject mLoading;
        /// <summary>
        /// The latest audio download. DownSound compares against it to drop stale results, and
        /// OnReturn aborts it.
        /// </summary>
        UnityWebRequest mRequest;

        Image mImageColor;

        protected override void InitUI()
        {
            base.InitUI();
            mLoading = transform.Find("Loading").gameObject;
            mLoading.SetActive(false);
            mProgress = mLoading.transform.Find("Text").GetComponent<Text>();
            // The source is found by scene object name, and the same source is handed to the list
            // window on return.
            mAudioSource = GameObject.Find("Audio Source").GetComponent<AudioSource>();
            mBtn_back = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            mImageColor = mBtn_back.transform.Find("img").GetComponent<Image>();
            mPlayObjType = new List<Transform>();
            mFileNameList = new List<string>();
            mFileNameArray = new List<string>();
            mBtnPlay = CanvasManager.FindGameObj<Button>(transform, "BtnPlay");
            mBtnStop = CanvasManager.FindGameObj<Button>(transform, "BtnStop");
            mBtnStop.gameObject.SetActive(false);
            mAudioTimeText = CanvasManager.FindGameObj<Text>(transform, "audioTimeText");
            mTotalDurationTimeText = CanvasManager.FindGameObj<Text>(transform, "TotalDurationTimeText");
            mAudioTimeSlider = CanvasManager.FindGameObj<Slider>(transform, "playprcessslider");
            mPlaylistPanel = CanvasManager.FindGameObj<Transform>(transform, "PlaylistPanel");
            mPlaylistPanel.transform.gameObject.SetActive(false);
            mMask = CanvasManager.FindGameObj<Transform>(transform, "mask");
            mBookVicoe = CanvasManager.FindGameObj<RawImage>(mMask, "bookVicoe");
            mBtnNext = CanvasManager.FindGameObj<Button>(transform, "BtnNext");
            mBtnPrev = CanvasManager.FindGameObj<Button>(transform, "BtnPrev");
            mDirectoryButton = CanvasManager.FindGameObj<Button>(transform, "DirectoryButton");
            mDirectoryButton.onClick.AddListener(OnDirectoryButton);
            mPackList = CanvasManager.FindGameObj<Button>(transform, "PackList");
        }

        void OnReturn()
        {
            mPlaylistPanel.transform.gameObject.SetActive(false);
            if (mRequest != null)
                mRequest.Abort();
            Hide();
            UIAudioListWindow uIAudioListWindow = TSingleton<UIManager>.Singleton.GetWindow<UIAudioListWindow>(UIWindowType.UI_AUDIO_LIST_WINDOW);
            if (uIAudioListWindow != null)
            {
                // Passes the shared source and the current index back, so the list can mark the
                // track being played.
                uIAudioListWindow.GetAudioSouce(mAudioSource);
                uIAudioListWindow.Show();
                uIAudioListWindow.OnfreshAudioType(mCurrentNum);
            }
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // Without an AudioPayerParam nothing is refreshed.
            AudioPayerParam payerParam = mParam as AudioPayerParam;
            if (payerParam == null)
            {
                LogUtils.LogError(" payerParam is null");
                return;
            }
            mBookYinPins = payerParam.BookYinPins;
            mBookImage = payerParam.bookImageURl;
            mLoading.SetActive(false);
            // Onfresh must run before InitTemplate because it looks up mTemplate, which
            // InitTemplate uses as the row prototype.
            Onfresh(payerParam.courseBookID, payerParam.AudioNameText, payerParam.audioUrl, payerParam.PlayAudioType);
            InitTemplate();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtn_back.onClick.AddListener(OnReturn);
            mPackList.onClick.AddListener(OnPackList);
            mBtnNext.onClick.AddListener(AudioPlayNext);
            mBtnPrev.onClick.AddListener(AudioPlayPrev);
            mBtnPlay.onClick.AddListener(AudioPlayAudio);
            mBtnStop.onClick.AddListener(ResetPlayVideo);
            // Any slider change, including the ones Update makes, seeks the source through
            // SetAudioTimeValueChange.
            mAudioTimeSlider.onValueChanged.AddListener((float a) => { SetAudioTimeValueChange(); });
        }

        /// <summary>
        /// 刷新 播放界面
        /// </summary>
        /// <param name="AudioNameText"></param>
        public void Onfresh(string courseBookID, string AudioNameText, string audioUrl, bool PlayAudioType)
        {
            // Both lists are rebuilt from mBookYinPins on each call so they stay aligned.
            mFileNameList.Clear();
            mFileNameArray.Clear();
            mCourseBookIDTemPlate = courseBookID;
            for (int i = 0; i < mBookYinPins.Count; i++)
            {
                mFileNameList.Add(mBookYinPins[i].Url);
                mFileNameArray.Add(mBookYinPins[i].Name);
            }
            mAudioName = CanvasManager.FindGameObj<Text>(transform, "AudioName");
            mAudioName.text = AudioNameText;
            // Selects the entry whose Url equals audioUrl. If several match, the last one wins; if
            // none match, mCurrentNum keeps its previous value.
            for (int i = 0; i < mFileNameArray.Count; i++)
            {
                if (mFileNameList[i] == audioUrl)
                {
                    mCurrentNum = i;
                }
            }

            // PlayAudioType decides whether AudioPlayAudio downloads the track (true) or resumes
            // the current clip (false).
            mBtnFlag = PlayAudioType;
            AudioPlayAudio();

            mTemplate = CanvasManager.FindGameObj<Transform>(transform, "template");
            mTemplate.gameObject.SetActive(false);
            if (mBookVicoe != null)
            {
                // The cover image loads asynchronously, and a failure is only logged.
                TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(mBookImage, (string str, Texture2D texture) =>
                {
                     mBookVicoe.texture = texture;
                 }, null, (string reult) =>
                 {
                     LogUtils.Log("reult =  " + reult);
                 });
            }
            
        }

        /// <summary>
        /// 初始化显示模板例子
        /// </summary>
        void InitTemplate()
        {
            // The template stays as a hidden child; rows from an earlier show are removed so the
            // list is built again from the current entries.
            for (int i = mTemplate.parent.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = mTemplate.parent.transform.GetChild(i);
                if (child != mTemplate)
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }
            mPlayObjType.Clear();
            for (int i = 0; i < mBookYinPins.Count; i++)
            {
                Transform tarn = TSingleton<RPrefab>.Singleton.Instantiate(mTemplate.gameObject, mTemplate.parent.transform).transform;
                tarn.gameObject.SetActive(true);
                tarn.transform.localScale = Vector3.one;
                Transform PlayObj = CanvasManager.FindGameObj<Transform>(tarn, "PlayObj");
                PlayObj.gameObject.SetActive(false);
                Transform PlayObjGO = CanvasManager.FindGameObj<Transform>(tarn, "PlayObjGO");
                PlayObjGO.gameObject.SetActive(false);
                mPlayObjType.Add(tarn);
                Text bgNameText = CanvasManager.FindGameObj<Text>(tarn, "bgNameText");
                Text bgNameNumber = CanvasManager.FindGameObj<Text>(tarn, "bgNameNumber");
                Text PlayNumberText = CanvasManager.FindGameObj<Text>(tarn, "PlayMoveText");
                Text PlayTimerText = CanvasManager.FindGameObj<Text>(tarn, "PlayTimerText");
                PlayNumberText.text = mBookYinPins[i].BoFangNum; //已播放次数
                // Rows with no duration text hide the duration label's parent.
                if (mBookYinPins[i].ShiChang == null || mBookYinPins[i].ShiChang.Equals(""))
                {
                    PlayTimerText.transform.parent.gameObject.SetActive( false);
                }
                else
                {
                    PlayTimerText.transform.parent.gameObject.SetActive(true);
                }
                PlayTimerText.text = mBookYinPins[i].ShiChang; //已播放时常
                // The shown number is one-based, while the hidden type text keeps the zero-based
                // index that the click handler parses back.
                bgNameNumber.text = (i + 1).ToString();
                bgNameText.text = mBookYinPins[i].Name;     //显示名称
                Text Url = CanvasManager.FindGameObj<Text>(tarn, "Url");
                Url.text = mBookYinPins[i].Url;
                Text Type = CanvasManager.FindGameObj<Text>(tarn, "type");
                Type.text = i.ToString();
                Text IDText = CanvasManager.FindGameObj<Text>(tarn, "ID");
                string IDTexts = mBookYinPins[i].Id;
                IDText.text = IDTexts;
                Button ObjBtn = CanvasManager.FindGameObj<Button>(tarn, "ObjBtnGO");
                // A click records a play through URL_YinPinHistory with duration 0 and stores the
                // row's name and URL for OnAudioData to use.
                ObjBtn.onClick.AddListener(() =>
                {
                    mBgNameAudio = bgNameText.text;
                    mUrlAudioTemPlate = Url.text;
                    ResManager.Instance.SendURLData(URLS.URL_YinPinHistory, string.Format("StuId={0}&YinPinId={1}&ShiChang={2}", GameDataManager.Instance.GetDefsData().StudentID, IDText.text,0), OnAudioData);
                    // A row showing either play marker is the current track, so clearing mBtnFlag
                    // makes the later Onfresh resume it instead of downloading it again. Any other
                    // row sets the flag so that track is loaded.
                    if (PlayObj.gameObject.activeSelf || PlayObjGO.gameObject.activeSelf)
                    {
                        mBtnFlag = false;
                    }
                    else
                    {
                        mBtnFlag = true;
                    }
                    // Only the markers change here; the track switch waits until OnAudioData
                    // replies.
                    OnfreshAudioType(int.Parse(Type.text));
                    mPlaylistPanel.transform.gameObject.SetActive(false);
                });
            }
        }
        void OnAudioData(string json)
        {
            LogUtils.Log("返回JSon" + json);
            if (json == null)
            {
                return;
            }
            // Expects a JSON object whose data array's first element carries YinPinId and
            // BoFangNum. Only that first element is used, to update the play count of the matching
            // entry.
            JObject jObject = JsonConvert.DeserializeObject(json) as JObject;
            JArray data = jObject["data"] as JArray;
            // An empty data array leaves playback as it is, so the clicked track is not started.
            if (data.Count > 0)
            {
                for (int i = 0; i < mBookYinPins.Count; i++)
                {
                    if (mBookYinPins[i].Id == data[0]["YinPinId"].ToString())
                    {
                        mBookYinPins[i].BoFangNum = data[0]["BoFangNum"].ToString();
                    }
                }
                // Replays the stored row selection: Onfresh finds the clicked URL's index and then
                // plays or resumes according to mBtnFlag.
                Onfresh(mCourseBookIDTemPlate, mBgNameAudio, mUrlAudioTemPlate, mBtnFlag);
            }
            return;
        }

        void OnDirectoryButton()
        {
            mPlaylistPanel.transform.gameObject.SetActive(true);
            // Opening the list marks the current track.
            OnfreshAudioType(mCurrentNum);
        }

        void OnPackList()
        {
            mPlaylistPanel.transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// 刷新显示播放类型
        /// </summary>
        /// <param name="type"></param>
        public void OnfreshAudioType(int type)
        {
            // Row type shows PlayObj if the source is playing and PlayObjGO if not, and refreshes
            // that row's count and duration. All other rows hide both markers, and an out-of-range
            // index hides every marker.
            for (int i = 0; i < mPlayObjType.Count; i++)
            {
                Transform PlayObj = CanvasManager.FindGameObj<Transform>(mPlayObjType[i], "PlayObj");
                Transform PlayObjGO = CanvasManager.FindGameObj<Transform>(mPlayObjType[i], "PlayObjGO");
                if (i == type)
                {
                    Text PlayNumberText = CanvasManager.FindGameObj<Text>(mPlayObjType[i], "PlayMoveText");
                    Text PlayTimerText = CanvasManager.FindGameObj<Text>(mPlayObjType[i], "PlayTimerText");
                    PlayNumberText.text = mBookYinPins[i].BoFangNum; //已播放次数
                    if (mBookYinPins[i].ShiChang == null || mBookYinPins[i].ShiChang.Equals(""))
                    {
                        PlayTimerText.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        PlayTimerText.transform.parent.gameObject.SetActive(true);
                    }
                    PlayTimerText.text = mBookYinPins[i].ShiChang; //已播放时常
                    if (mAudioSource.isPlaying)
                    {
                        PlayObj.gameObject.SetActive(true);
                        PlayObjGO.gameObject.SetActive(false);
                    }
                    else
                    {
                        PlayObjGO.gameObject.SetActive(true);
                        PlayObj.gameObject.SetActive(false);
                    }
                } else
                {
                    PlayObj.gameObject.SetActive(false);
                    PlayObjGO.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// CURRENT has no case in DelayPlayAudio's switch. Like NEXT and PREV, it goes straight to
        /// the download step for mCurrentNum.
        /// </summary>
        public enum PlayButton
        {
            CURRENT,
            NEXT,
            PREV,
            PAUSE,
            STOP,
            RESUME,
        }
        public void ResetPlayVideo()
        {
            mBtnStop.gameObject.SetActive(false);
            mBtnPlay.gameObject.SetActive(true);
            // Pauses only when mBtnFlag is false; when it is true, nothing is paused, but the
            // buttons and the rotation still switch.
            if (mBtnFlag == false)
            {
                AudioPause();
            }
            mRotatSpeed = 0;
        }
        public void AudioPlayAudio()
        {
            mRotatSpeed = 45;
            mBtnStop.gameObject.SetActive(true);
            mBtnPlay.gameObject.SetActive(false);
            // The flag is cleared after use, so pressing play again after a pause resumes the clip
            // rather than reloading it.
            if (mBtnFlag == true)
            {
                PlaySong(PlayButton.CURRENT);
            }
            else
            {
                PlaySong(PlayButton.RESUME);
            }
            mBtnFlag = false;
        }
        public void AudioPlayNext()
        {
            PlaySong(PlayButton.NEXT);
        }
        public void AudioPlayPrev()
        {
            PlaySong(PlayButton.PREV);
        }
        public void AudioPause()
        {
            PlaySong(PlayButton.PAUSE);
        }
        public void AudioStop()
        {
            PlaySong(PlayButton.STOP);
        }

        public void PlaySong(PlayButton playButton)
        {
            m_PlayAudio = MethodManager.Singleton.DoCoroutine(DelayPlayAudio(playButton));
        }
        IEnumerator DelayPlayAudio(PlayButton playButton)
        {
            switch (playButton)
            {
                case PlayButton.NEXT:
                    if (mFileNameList != null)
                    {
                        // Both directions wrap around: with 3 tracks, NEXT from index 2 goes to 0
                        // and PREV from 0 goes to 2.
                        if (mCurrentNum < mFileNameList.Count - 1)
                        {
                            mCurrentNum++;
                        }
                        else
                        {
                            mCurrentNum = 0;
                        }
                    }
                    mAudioSource.Pause();
                    break;
                case PlayButton.PREV:
                    if (mFileNameList != null)
                    {
                        if (mCurrentNum == 0)
                        {
                            mCurrentNum = mFileNameList.Count - 1;
                        }
                        else
                        {
                            mCurrentNum--;
                        }
                    }
                    mAudioSource.Pause();
                    break;
                case PlayButton.PAUSE:
                    mAudioSource.Pause();
                    break;
                case PlayButton.STOP:
                    mAudioSource.Stop();
                    break;
                case PlayButton.RESUME:
                    // Recomputes the total-time label from the clip already in the source, then
                    // plays on from the source's current time.
                    VideoLength();
                    mAudioSource.Play();
                    break;
            }
            // Only CURRENT, NEXT and PREV load a track. They show the loading panel, brighten the
            // back-button image, stop the rotation and the source, and wait for DownSound to
            // finish.
            if (playButton != PlayButton.RESUME && playButton != PlayButton.PAUSE && playButton != PlayButton.STOP)
            {
                mLoading.SetActive(true);
                SetImageColorState(mImageColor,true);
                mRotatSpeed = 0;
                mAudioSource.Stop();
                yield return MethodManager.Singleton.DoCoroutine(DownSound(mFileNameList[mCurrentNum]));
            }
        }

        /// <summary>
        ///目录播放  
        /// </summary>
        /// <param name="audioUrl"></param>
        /// <returns></returns>
        IEnumerator DownSound(string audioUrl)
        {
            if (audioUrl == null)
                yield break;

            // The cache file name is the last folder plus the file name, joined by an underscore:
            // a URL ending in dir/song.mp3 is cached as dir_song.mp3.
            string dirname = PathUtils.TempPath;
            int charStart = audioUrl.LastIndexOf("/");
            string picName = audioUrl.Substring(0, charStart);
            charStart = picName.LastIndexOf("/") + 1;
            picName = audioUrl.Substring(charStart).Replace('/', '_');
            string url = audioUrl;
            //读取本地，检查本地是否存在文件，有则调用本地文件，没有则重新下载
            if (!Directory.Exists(dirname))
                Directory.CreateDirectory(dirname);
            if (File.Exists(dirname + "/" + picName))
            {
                url = "file://" + dirname + "/" + picName;
            }
            else
            {
                LogUtils.Log("本地没有资源：" + url);
            }
            UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.UNKNOWN);
            // Recorded before sending, so StopAudio and the staleness check below both see this
            // request.
            mRequest = request;
            // The progress display runs alongside the download until this request is done.
            MethodManager.Singleton.DoCoroutine(StopAudio());
            yield return request.SendWebRequest();
            // A newer download has replaced this one, so its result is not used.
            if (request != mRequest)
                yield break;
            if (!(request.isNetworkError || request.isHttpError) && request.isDone)
            {
                mLoading.SetActive(false);
                // The received bytes are written to the cache path, so the next play of this track
                // reads the file.
                FileUtils.WriteAllBytes(dirname + "/" + picName, request.downloadHandler.data);
                AudioClip myClip = DownloadHandlerAudioClip.GetContent(request);
                audioEvent(myClip);
                mRotatSpeed = 45f;
                SetImageColorState(mImageColor,false);
            }
            else
            {
                // On failure, the loading panel and image colour are reset but no clip plays, and
                // the source stays stopped.
                mLoading.SetActive(false);
                SetImageColorState(mImageColor,false);
            }
        }

        private IEnumerator StopAudio()
        {
            // Progress is floored to a whole percent, so 0.374 shows 37. yield return 1 waits one
            // frame between updates.
            while (!mRequest.isDone)
            {
                mProgress.text = string.Format("音频获取中{0}%", Math.Floor(mRequest.downloadProgress * 100));
                yield return 1;
            }
        }
        void audioEvent(AudioClip clip)
        {
            // A null clip leaves the source's current clip in place.
            if (clip == null)
            {
                Debug.Log("声音下载失败");
                return;
            }
            mAudioSource.clip = clip;
            VideoLength();
            mRotatSpeed = 45;
            mAudioName.text = mFileNameArray[mCurrentNum];
            mAudioSource.time = 0;
            mAudioSource.Play();
        }
        void VideoLength()
        {
            // Splits the clip length into hours, minutes and seconds, but only minutes and seconds
            // are shown: 754.6 s shows 12:34, and 3725 s shows 02:05. A clip must already be
            // assigned.
            mClipHour = (int)mAudioSource.clip.length / 3600;
            mClipMinute = (int)(mAudioSource.clip.length - mClipHour * 3600) / 60;
            mClipSecond = (int)(mAudioSource.clip.length - mClipHour * 3600 - mClipMinute * 60);
            mTotalDurationTimeText.text = string.Format("{0:D2}:{1:D2}", mClipMinute, mClipSecond);
        }
        public void Update()
        {
            if (mAudioSource != null && mAudioSource.clip != null)
            {
                // Track end is detected by comparing the two mm:ss labels. The current label is
                // cleared so the match is not hit again on the next frame while NEXT loads.
                if (mTotalDurationTimeText.text == mAudioTimeText.text)
                {
                    mRotatSpeed = 0;
                    mAudioTimeText.text = string.Empty;
                    PlaySong(PlayButton.NEXT);
                }
                else
                {
                    if (mAudioSource.isPlaying == true)
                    {
                        this.mTimer -= Time.deltaTime;
                        if (this.mTimer <= 0f)
                        {
                            // Setting the slider raises onValueChanged, so each refresh also
                            // writes this position back to mAudioSource.time through
                            // SetAudioTimeValueChange.
                            this.mAudioTimeSlider.value = this.mAudioSource.time / this.mAudioSource.clip.length;
                            this.mTimer = 0.25f;
                        }
                        ShowAudioTime();
                        if (mAudioSource != null)
                        {
                            if (mAudioSource.isPlaying == true)
                            {
                                mBtnStop.gameObject.SetActive(true);
                                mBtnPlay.gameObject.SetActive(false);
                                mRotatSpeed = 45;
                            }
                        }
                    }
                }
            }
            // The rotation runs every frame, even with no clip, at whatever mRotatSpeed holds.
            mMask.transform.Rotate(Vector3.back, mRotatSpeed * Time.deltaTime, Space.Self);
        }

        //时间显示
        void ShowAudioTime()
        {
            // Uses the same split as VideoLength, so Update can compare the two labels as strings.
            this.mCurrentHour = (int)this.mAudioSource.time / 3600;
            this.mCurrentMinute = (int)(this.mAudioSource.time - ((float)(this.mCurrentHour * 3600))) / 60;
            this.mCurrentSecond = (int)(this.mAudioSource.time - ((float)(this.mCurrentHour * 3600)) - (float)(this.mCurrentMinute * 60));
            this.mAudioTimeText.text = $"{mCurrentMinute:D2}:{mCurrentSecond:D2}";
        }
        //更改时间条进度
        void SetAudioTimeValueChange()
        {
            // A value of exactly 1 is ignored, so the source time is never set to the full clip
            // length.
            if (this.mAudioTimeSlider.value == 1f)
            {
                return;
            }
            this.mAudioSource.time = this.mAudioTimeSlider.value * this.mAudioSource.clip.length;
        }
        void SetImageColorState(Image ima, bool isSelect)
        {
            // True gives full white and false a grey of 102,102,102; the loading state uses white.
            ima.color = isSelect ? new Color32(255, 255, 255, 255) : new Color32(102, 102, 102, 255);
        }
    }
}
