/*
 * Lists a book's audio tracks and hands the chosen one to the audio player window. AfterShow reads
 * an AudioListParam, fills the book details through Onfresh and builds one row per BookYinPin from
 * a hidden template in InitTemplate. mAudioUrl keeps the rows in the same order as mBookYinPins,
 * so one index reaches both. Clicking a row remembers its name and URL, posts a history request
 * whose reply in OnAudioData opens the player, and then highlights the row through
 * OnfreshAudioType. The PlayAudio button opens the player for the highlighted row directly, and
 * mAudioFlag is set before every opening and passed as PlayAudioType.
 */
using SolreLor;
using MessageData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// Argument the caller passes when showing the list window; AfterShow reads it, and BookYinPin
    /// decides how many rows are built.
    /// </summary>
    public class AudioListParam
    {
        public string bookjieshao;
        public string booknameText;
        public string bookImageURl;
        public string curCourseBookID;
        public List<BookYinPin> BookYinPin;
    }

    public class UIAudioListWindow : WWindow
    {
        private Transform mInformation;
        private Text mBookContent;
        private Text mBookname;
        private RawImage mBookcover;
        private Transform mTemplate;
        private string mCourseBookID;
        private string mBgNameTextNumber;
        private AudioSource mAudioSource;
        /// <summary>
        /// Row transforms in the same order as mBookYinPins; index i here matches entry i there and
        /// the row's "type" text.
        /// </summary>
        private List<Transform> mAudioUrl;
        /// <summary>
        /// Name and URL of the last clicked row, held until the history reply arrives in
        /// OnAudioData.
        /// </summary>
        private string mUrlAudioTemPlate;
        private string mBgNameAudio;
        private Text mPlayAudioText;
        /// <summary>
        /// Index of the highlighted row; it starts at 0 and changes only in OnfreshAudioType.
        /// </summary>
        private int mCurreNumber;
        private string mUrlAudioPlay;
        /// <summary>
        /// Sent to the player as PlayAudioType; row clicks set it to false only when that row is
        /// already shown as playing in an open player, and OnPlayAudio sets it to false only when
        /// the player is open with a clip.
        /// </summary>
        private bool mAudioFlag;
        private List<BookYinPin> mBookYinPins;
        private string mBookImage;
        private Button mPlayAudio;
        private Button mBtnBack;
        private Transform mPlaylistPanel;

        protected override void InitUI()
        {
            base.InitUI();
            mAudioUrl = new List<Transform>();
            mBtnBack = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            mPlayAudio = CanvasManager.FindGameObj<Button>(transform, "PlayAudio");
            mPlayAudioText = CanvasManager.FindGameObj<Text>(transform, "PlayAudioText");
            mPlaylistPanel = CanvasManager.FindGameObj<Transform>(transform, "PlaylistPanel");
            mTemplate = CanvasManager.FindGameObj<Transform>(mPlaylistPanel.transform, "template");
            // The template stays hidden and becomes child 0 of its parent, which InitTemplate's
            // clean-up relies on to keep it.
            mTemplate.gameObject.SetActive(false);
        }
        protected override void AfterShow()
        {
            base.AfterShow();
            AudioListParam audioListParam = this.mParam as AudioListParam;
            // Without a parameter no book details are set and no rows are built.
            if (audioListParam == null)
            {
                LogUtils.Log("audioListParam is null");
                return;
            }
            mBookYinPins = audioListParam.BookYinPin;
            Onfresh(audioListParam.bookImageURl, audioListParam.bookjieshao, audioListParam.booknameText, audioListParam.curCourseBookID);
            InitTemplate();
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnBack.onClick.AddListener(OnReturn);
            mPlayAudio.onClick.AddListener(OnPlayAudio);
        }
        /// <summary>
        /// Source used to read clip and play state; OnfreshAudioType and OnReturn both skip their
        /// work when it is null.
        /// </summary>
        public void GetAudioSouce(AudioSource source)
        {
            mAudioSource = source;
        }

        /// <summary>
        /// The book detail widgets are looked up on every call; the cover is loaded asynchronously
        /// and assigned in the callback once the texture is ready.
        /// </summary>
        public void Onfresh(string bookImageURl,string bookjieshao, string booknameText, string curCourseBookID)
        {
            mCourseBookID = curCourseBookID;
            mBookImage = bookImageURl;
            mInformation = CanvasManager.FindGameObj<Transform>(transform, "information");
            mBookname = CanvasManager.FindGameObj<Text>(mInformation, "bookname");
            mBookContent = CanvasManager.FindGameObj<Text>(mInformation, "BookContent");
            mBookcover = CanvasManager.FindGameObj<RawImage>(mInformation, "bookcover");
            mBookContent.text = bookjieshao;
            mBookname.text = booknameText;

            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(bookImageURl, (str, texture) =>
            {
                mBookcover.texture = texture;
            }, null, (result) =>
            {
                LogUtils.Log("reult =  " + result);
            });
        }
        /// <summary>
        /// Opens the player for the highlighted row, reading the URL and name that InitTemplate
        /// stored in that row's hidden texts.
        /// </summary>
        void OnPlayAudio ()
        {
            UIAudioPayerWindow audioPlayWindow = TSingleton<UIManager>.Singleton.GetWindow<UIAudioPayerWindow>(UIWindowType.UI_AUDIO_PAYER_WINDOW);

            if (audioPlayWindow != null && mAudioSource.clip != null)
            {
                mAudioFlag = false;
                // Moving the existing player to the last sibling makes it draw on top of the other
                // windows under the same parent.
                audioPlayWindow.transform.SetAsLastSibling();
            }
            else
            {
                mAudioFlag = true;
            }
            //判断之前是否播放过
            Text UrlText = CanvasManager.FindGameObj<Text>(mAudioUrl[mCurreNumber], "Url");
            Text bgNameText = CanvasManager.FindGameObj<Text>(mAudioUrl[mCurreNumber], "bgNameText");
            OninitAudio(UrlText.text, bgNameText.text);
        }

        /// <summary>
        /// type is a row index. Every row's PlayObjGO is hidden first, and rows other than the
        /// chosen one also lose PlayObj. The chosen row gets fresh count and duration texts, and
        /// its duration box is hidden when the duration is empty. With a loaded clip, the row shows
        /// PlayObj while playing and PlayObjGO otherwise. With no clip the method returns inside
        /// the loop, so later rows are left as they were: with three rows and type 1, row 0 is
        /// cleared, row 1 is updated, and row 2 is untouched.
        /// </summary>
        public void OnfreshAudioType (int type)
        {
            for (int i = 0; i < mAudioUrl.Count; i++)
            {
                Transform PlayObj = CanvasManager.FindGameObj<Transform>(mAudioUrl[i], "PlayObj");
                Transform PlayObjGO = CanvasManager.FindGameObj<Transform>(mAudioUrl[i], "PlayObjGO");
                PlayObjGO.gameObject.SetActive(false);


                if (i == type)
                {
                    mCurreNumber = type;
                    Text moveText = CanvasManager.FindGameObj<Text>(mAudioUrl[i], "PlayMoveText");
                    Text timerText = CanvasManager.FindGameObj<Text>(mAudioUrl[i], "PlayTimerText");
                    moveText.text = mBookYinPins[i].BoFangNum;

                    if (mBookYinPins[i].ShiChang == null || mBookYinPins[i].ShiChang.Equals(""))
                    {
                        timerText.transform.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        timerText.transform.parent.gameObject.SetActive(true);
                    }
                    timerText.text = mBookYinPins[i].ShiChang;

                    if (mAudioSource == null || mAudioSource.clip == null)
                    {
                        return;
                    }
                    if (mAudioSource.isPlaying)
                    {
                        PlayObjGO.gameObject.SetActive(false);
                        PlayObj.gameObject.SetActive(true);
                    }
                    else
                    {
                        PlayObjGO.gameObject.SetActive(true);
                        PlayObj.gameObject.SetActive(false);
                    }
                }
                else
                {
                    PlayObj.gameObject.SetActive(false);
                }
            }
        }

        void InitTemplate()
        {
            mAudioUrl.Clear();
            // Destroys every child after index 0 so only the template survives before the rows are
            // rebuilt.
            for (int i = 1; i < mTemplate.parent.transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(mTemplate.parent.transform.GetChild(i).gameObject);
            }

            for (int i = 0; i < mBookYinPins.Count; i++)
            {
                Transform obj = TSingleton<RPrefab>.Singleton.Instantiate(mTemplate.gameObject, mTemplate.parent, "").transform;
                obj.gameObject.SetActive(true);

               
                Transform PlayObj = CanvasManager.FindGameObj<Transform>(obj, "PlayObj");
                PlayObj.gameObject.SetActive(false);
                Transform PlayObjGO = CanvasManager.FindGameObj<Transform>(obj, "PlayObjGO");
                PlayObjGO.gameObject.SetActive(false);


                Text bgNameText = CanvasManager.FindGameObj<Text>(obj, "bgNameText");
                //节次编号
                Text Banumber = CanvasManager.FindGameObj<Text>(obj, "Banumber");
                // Row labels count from 1 while the hidden type text counts from 0; the first row
                // shows "1" and holds type "0".
                Banumber.text = (i + 1).ToString();
                bgNameText.text = mBookYinPins[i].Name;

                //播放次数
                Text moveText = CanvasManager.FindGameObj<Text>(obj, "PlayMoveText");
                Text timerText = CanvasManager.FindGameObj<Text>(obj, "PlayTimerText");
                moveText.text = mBookYinPins[i].BoFangNum;

                if (string.IsNullOrEmpty(mBookYinPins[i].ShiChang))
                {
                    timerText.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    timerText.transform.parent.gameObject.SetActive(true);
                }
                timerText.text = mBookYinPins[i].ShiChang;

                Text Url = CanvasManager.FindGameObj<Text>(obj, "Url");
                Url.text = mBookYinPins[i].Url;


                Text Type = CanvasManager.FindGameObj<Text>(obj, "type");
                // The click handler parses this text back into the row index for OnfreshAudioType.
                Type.text = i.ToString();

                mAudioUrl.Add(obj);

                string ID = mBookYinPins[i].Id;
                Text IDText = CanvasManager.FindGameObj<Text>(obj, "ID");
                IDText.text = ID;

                Button obBtnGO = CanvasManager.FindGameObj<Button>(obj, "ObjBtnGO");
                // The lambda captures this iteration's own widgets and ID, so each row's handler
                // acts on its own data.
                obBtnGO.onClick.AddListener(() =>
                {
                    mBgNameAudio = bgNameText.text;
                    mUrlAudioTemPlate = Url.text;
                    // Posts a history entry for this track with a duration of 0; the reply goes to
                    // OnAudioData, which opens the player.
                    ResManager.Instance.SendURLData(URLS.URL_YinPinHistory, string.Format("StuId={0}&YinPinId={1}&ShiChang={2}", GameDataManager.Instance.GetDefsData().StudentID, ID, 0), OnAudioData, true);

                        if (TSingleton<UIManager>.Singleton.GetWindow<UIAudioPayerWindow>(UIWindowType.UI_AUDIO_PAYER_WINDOW) != null)
                    {
                        // PlayObj shown with PlayObjGO hidden is the state OnfreshAudioType sets
                        // for the chosen row while the clip is playing.
                        if (PlayObj.gameObject.activeSelf && !PlayObjGO.gameObject.activeSelf)
                        {
                            mAudioFlag = false;
                        }
                        else
                        {
                            mAudioFlag = true;
                        }
                    }
                    else
                    {
                        mAudioFlag = true;
                    }

                    // Runs after mAudioFlag is set, and highlights this row synchronously before
                    // any reply arrives.
                    OnfreshAudioType(int.Parse(Type.text));
                });
            }
        }

        /// <summary>
        /// The player is opened only when the reply's data array has at least one entry; a null
        /// reply or an empty array leaves it closed.
        /// </summary>
        void OnAudioData (string json)
        {

            LogUtils.Log("返回JSon" + json);
            if (json == null)
            {
                return;
            }
            JObject messages = JsonConvert.DeserializeObject(json) as JObject;

            JArray jIsFavorite = messages["data"] as JArray;

            // Requests the book plan for the current course book with no callback.
            GameDataManager.Instance.GetBookPlan(mCourseBookID, null);

            if (jIsFavorite.Count > 0)
            {
                OninitAudio(mUrlAudioTemPlate, mBgNameAudio);
                mPlayAudioText.text = "继续播放";
            }
        }

        /// <summary>
        /// Remembers the URL and name, then opens or refreshes the player with the full track list
        /// so it can move between tracks.
        /// </summary>
        void OninitAudio (string url,string bgNameTextLine)
        {
            mUrlAudioPlay = url;
            mBgNameTextNumber = bgNameTextLine;
            TSingleton<UIManager>.Singleton.ShowWindow<UIAudioPayerWindow>(UIWindowType.UI_AUDIO_PAYER_WINDOW, new AudioPayerParam() { courseBookID = mCourseBookID, AudioNameText = mBgNameTextNumber, audioUrl = mUrlAudioPlay, PlayAudioType = mAudioFlag, BookYinPins = mBookYinPins  , bookImageURl = mBookImage });
        }

        /// <summary>
        /// Stops any playing audio before leaving, so the Back button and Esc both silence the
        /// track.
        /// </summary>
        void OnReturn ()
        {
            if (mAudioSource != null)
            {
                mAudioSource.Stop();
            }
            ToBack();
        }
        public override bool OnEscPress()
        {
            OnReturn();
            return base.OnEscPress();
        }
    }
}
