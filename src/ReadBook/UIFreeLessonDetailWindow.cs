/*
 * Shows the detail page of one free lesson. AfterShow copies the header strings, share fields and
 * type code from the FreeLessonDetailData parameter and loads the cover icon. UpdateMyData
 * requests the chapter plan, and its callback runs OnReshUI, which rebuilds mBookDataList, fills
 * the header text and drives the recycled chapter list. The introduction block switches between a
 * fixed collapsed height and its full text height, and the bottom area is moved and resized by the
 * same amount. bottomChangeValue remembers that shift so that collapsing the block or leaving the
 * page can undo it.
 */
using System.Collections.Generic;
using SolreLor;
using MessageData;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ReadBook
{
    public class UIFreeLessonDetailWindow : WWindow
    {
        [SerializeField] private Image mBG_color;

        [SerializeField] private Text mTittle;

        [SerializeField] private Text mBookName;

        [SerializeField] private Button mBtn_Back;

        [SerializeField] private Image mBG_white;

        [SerializeField] private Image mIcon;

        [SerializeField] private Text mLessonDes;

        [SerializeField] private Button mDesButton;

        [SerializeField] private Text mText;

        [SerializeField] private Image mImage;

        [SerializeField] private Button mShareButton;

        [SerializeField] private Image mBG;

        [SerializeField] private Text mPeopleNum;

        [SerializeField] private Text mSerializeChapter;

        private ContentSizeFitter mLessonDesFitter;

        private RectTransform mBottomRTf;

        private RectTransform mBG_WhiteRTs;

        private RectTransform mLessonDesRTs;

        private LoopListView2 mListView;

        private string mTittleStr;

        private string mBookNameStr;

        private string mPeopleNumStr;

        private string mIntroduce;

        //详情介绍相关判断
        private bool mIsShowAllDes = false;

        //控制内容相关
        List<FreeZoneDetailData> mBookDataList = new List<FreeZoneDetailData>();

        private string courseID;

        private string BookIDTipe;
        private string FreeTypeTipe;

        /// <summary>
        /// Collapsed height of the introduction text. ArrangeSelf also uses it as the threshold:
        /// text taller than this gets the expand button.
        /// </summary>
        private float mBaseDesHeight = 60f;

        /// <summary>
        /// White background height restored on collapse. Expanding adds the extra text height to
        /// the background's current height, not to this base.
        /// </summary>
        private float mBaseWhiteBGHeight = 152f;
        /// <summary>
        /// These four values are copied from the window parameter in AfterShow. They are passed to
        /// the share window, and MianFeiTypes also goes to every chapter item and picks the share
        /// link.
        /// </summary>
        public string MianFeiContent;
        public string MianFeiTitle;
        public string MianFeiImg;
        public string MianFeiTypes;

        protected override void InitUI()
        {
            base.InitUI();
            mBG_color = transform.Find("parent/Top/bg_color").GetComponent<Image>();
            mTittle = transform.Find("parent/Top/tittle").GetComponent<Text>();
            mBookName = transform.Find("parent/Top/name").GetComponent<Text>();
            mBtn_Back = transform.Find("parent/Top/btn_Back").GetComponent<Button>();
            mBG_white = transform.Find("parent/Top/bg_white").GetComponent<Image>();
            mIcon = transform.Find("parent/Top/icon").GetComponent<Image>();
            mLessonDes = transform.Find("parent/Top/lessonDes").GetComponent<Text>();
            mDesButton = transform.Find("parent/Top/bg_white/desButton").GetComponent<Button>();
            mText = transform.Find("parent/Top/bg_white/desButton/Text").GetComponent<Text>();
            mImage = transform.Find("parent/Top/bg_white/desButton/Image").GetComponent<Image>();
            mShareButton = transform.Find("parent/Top/shareButton").GetComponent<Button>();
            mBG = transform.Find("parent/Bottom/bg").GetComponent<Image>();
            mPeopleNum = transform.Find("parent/Bottom/peopleIcon/peopleNum").GetComponent<Text>();
            mSerializeChapter = transform.Find("parent/Bottom/serializeChapter").GetComponent<Text>();
            mListView = transform.Find("parent/Bottom/ScrollView").GetComponent<LoopListView2>();
            mBottomRTf = transform.Find("parent/Bottom").GetComponent<RectTransform>();
            // The fitter's enabled flag is the expanded/collapsed state that RefreshLayout and the
            // back button test. The cached RectTransforms are the ones RefreshLayout resizes.
            mLessonDesFitter = mLessonDes.GetComponent<ContentSizeFitter>();
            mBG_WhiteRTs = mBG_white.transform.GetComponent<RectTransform>();
            mLessonDesRTs = mLessonDes.transform.GetComponent<RectTransform>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtn_Back.onClick.AddListener(Onbtn_BackClicked);
            mDesButton.onClick.AddListener(OndesButtonClicked);
            mShareButton.onClick.AddListener(OnshareButtonClicked);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // Without a FreeLessonDetailData parameter it logs and returns, so every field keeps
            // whatever the previous show left in it.
            FreeLessonDetailData BackDataDescription = mParam as FreeLessonDetailData;
            if (BackDataDescription == null)
            {
                LogUtils.LogError("FreeLessonDetailData is null ");
                return;
            }

            BookIDTipe = BackDataDescription.BookID;
            FreeTypeTipe = BackDataDescription.FreeType;
            mTittleStr = BackDataDescription.Tittle;
            mBookNameStr = BackDataDescription.BookName;
            mPeopleNumStr = BackDataDescription.PeopleNum;
            mIntroduce = BackDataDescription.Description;

            MianFeiContent = BackDataDescription.MianFeiContent;
            MianFeiTitle = BackDataDescription.MianFeiTitle;
            MianFeiImg = BackDataDescription.MianFeiImg;
            MianFeiTypes = BackDataDescription.MianFeiType;


            courseID = BackDataDescription.ID;
            // The downloaded or cached texture becomes a sprite covering the whole texture, with
            // its pivot at the bottom-left corner.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(BackDataDescription.Url, (str, tex) => { mIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero); },
                null, reult => { LogUtils.Log("reult =  " + reult); });

            //初始化数据
            bottomChangeValue = Vector2.zero;
            // Set to true only so the toggle below flips it to false: the page always opens
            // collapsed, with the arrow at 0 degrees and the label visible. Because
            // bottomChangeValue was zeroed just above, that collapse moves the bottom area by
            // zero.
            mIsShowAllDes = true;
            OndesButtonClicked();
        }

        /// <summary>
        /// Vertical amount the bottom area was pushed down and shrunk by the last expansion. It is
        /// zero while nothing is expanded since the page was shown.
        /// </summary>
        private Vector2 bottomChangeValue = Vector2.zero;

        private void Onbtn_BackClicked()
        {
            // Only an expanded layout still has the bottom area shifted, so only then is the shift
            // added back. This keeps the page from reopening offset.
            if (mLessonDesFitter.enabled)
            {
                mBottomRTf.anchoredPosition += bottomChangeValue;
                mBottomRTf.sizeDelta += new Vector2(0, bottomChangeValue.y);
            }

            // Cleared so a stale offset cannot be applied again on the next collapse or back
            // press.
            bottomChangeValue = Vector2.zero;
            ToBack();
        }

        private void OndesButtonClicked()
        {
            mIsShowAllDes = !mIsShowAllDes;
            // Turning the fitter on lets the text take its full preferred height. Turning it off
            // leaves RefreshLayout to clamp the text to the base height.
            mLessonDesFitter.enabled = mIsShowAllDes;
            mText.gameObject.SetActive(!mIsShowAllDes);
            if (mIsShowAllDes)
                mImage.transform.eulerAngles = new Vector3(0, 0, 180);
            else
                mImage.transform.eulerAngles = Vector3.zero;
            RefreshLayout();
        }

        private void OnshareButtonClicked()
        {
            // Only the type code "9999" with a non-empty study URL of the first chapter shares the
            // live room; every other lesson shares the fixed free-zone video link. Both paths read
            // mBookDataList[0], so nothing is shared while no chapter is loaded.
            if (mBookDataList.Count == 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(mBookDataList[0].studyURL) && MianFeiTypes == "9999")
            {
                string BaseURL = @"https://live.example/index.html";
                string agrUser = UnityWebRequest.EscapeURL(UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName);
                string agrParams = @"?courseid={0}&nickname={1}";
                // Spaces are stripped from the first chapter's study URL, and the result is used
                // as the course id. A value of "0" means the live session has not started, so a
                // toast is shown instead of the share window.
                var studyURL = mBookDataList[0].studyURL.Replace(" ", "");
                if (studyURL != "0")
                {
                    // The query gets the cleaned course id and the URL-escaped student name of the
                    // last signed-in user.
                    var shareurl = StringUtils.LinkText(BaseURL, string.Format(agrParams, studyURL, agrUser));
                    TSingleton<UIManager>.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam
                    {
                        name = MianFeiTitle,
                        headingUrl = Utils.GetImageURL(MianFeiImg),
                        ShareUrl = shareurl,
                        ShareContent = MianFeiContent,
                        ShareType = true,
                        IndexBtn = 2,
                        ShareAdress = true,
                        ShareAudioVideoUrl = mBookDataList[0].id,
                        StudyNum = mPeopleNumStr,
                        Mianfeitype = MianFeiTypes,
                        BOOKID = courseID
                    });
                }
                else
                {
                    Toast.Show("直播尚未开始！");
                }
            }
            else
            {
                // This path shares the same title, image, content, first chapter id and learner
                // count; only the share URL differs.
                TSingleton<UIManager>.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam
                {
                    name = MianFeiTitle,
                    headingUrl = Utils.GetImageURL(MianFeiImg),
                    ShareUrl = URLS.FREEZONEVIDEO,
                    ShareContent = MianFeiContent,
                    ShareType = true,
                    IndexBtn = 2,
                    ShareAdress = true,
                    ShareAudioVideoUrl = mBookDataList[0].id,
                    StudyNum = mPeopleNumStr,
                    Mianfeitype = MianFeiTypes,
                    BOOKID = courseID
                });
            }
        }

        public void OnReshUI()
        {
            // Rebuilds the chapter rows from the plan list cached in GameData. If that list is
            // null it returns before touching the current rows or the page.
            mListData = TSingleton<GameData>.Singleton.GetFreeZonePlan.data.FreePlanList;
            if (mListData == null)
            {
                return;
            }

            // The list is replaced, not appended to, so repeated refreshes show only the latest
            // plan.
            mBookDataList = new List<FreeZoneDetailData>();
            for (int i = 0; i < mListData.Count; i++)
            {
                var info = new FreeZoneDetailData();
                info.id = mListData[i].Id;
                info.chapterName = mListData[i].BookPlanName;
                info.description = mListData[i].PlanIntroduce;
                info.studyURL = mListData[i].StudyUrl;
                info.videoIcon = mListData[i].VideoImg;
                info.videoID = mListData[i].VideoId;
                info.id = mListData[i].Id;
                info.isStudy = mListData[i].IsStudy;
                mBookDataList.Add(info);
            }

            // ArrangeSelf uses the title, name, count and introduction strings that AfterShow
            // copied from the parameter, so those must be set before a plan response arrives.
            ArrangeSelf();
            Show();
        }

        private List<ReqFreeZonePlanJsonTypes.FreePlanList> mListData;
        private string BookID;
        private string mShareURL;

        /// <summary>
        /// Stores the book id and requests that book's plan for the given free type. When the
        /// request completes, the callback rebuilds the page through OnReshUI.
        /// </summary>
        public void UpdateMyData(string bookID, string freeType)
        {
            BookID = bookID;
            CommonReqUtil.ReqGetFreeZonePlan(bookID, freeType, () =>
            {
                // The callback tests the cached free-zone list, not the plan. If that list is
                // missing it logs and skips the refresh.
                if (TSingleton<GameData>.Singleton.GetFreeZoneList.data == null)
                {
                    LogUtils.LogError("GameData.Singleton.GetFreeZoneList.data == null");
                    return;
                }

                OnReshUI();
            });
        }

        /// <summary>
        /// Collapsed state: the text and white background go back to their base heights, and the
        /// bottom area gets back the offset the last expansion took away.
        /// </summary>
        private void RefreshLayout()
        {
            if (!mLessonDesFitter.enabled)
            {
                mLessonDesRTs.sizeDelta = new Vector2(mLessonDesRTs.sizeDelta.x, mBaseDesHeight);
                mBG_WhiteRTs.sizeDelta = new Vector2(mBG_WhiteRTs.sizeDelta.x, mBaseWhiteBGHeight);
                mBottomRTf.anchoredPosition += bottomChangeValue;
                mBottomRTf.sizeDelta += new Vector2(0, bottomChangeValue.y);
                return;
            }

            // Worked example: with a preferred text height of 140, changeHeight is 80. The
            // background grows by 80, and the bottom area moves down 80 and shrinks 80; collapsing
            // later adds that 80 back.
            float changeHeight = mLessonDes.preferredHeight - mBaseDesHeight;
            mBG_WhiteRTs.sizeDelta = new Vector2(mBG_WhiteRTs.sizeDelta.x, mBG_WhiteRTs.sizeDelta.y + changeHeight);
            bottomChangeValue = new Vector2(0, changeHeight);
            mBottomRTf.anchoredPosition -= bottomChangeValue;
            mBottomRTf.sizeDelta -= new Vector2(0, bottomChangeValue.y);
        }

        /// <summary>
        /// Fills the header and chapter count. It decides whether the introduction needs the expand
        /// button, then refreshes the chapter list.
        /// </summary>
        private void ArrangeSelf()
        {
            mTittle.text = mTittleStr;
            mBookName.text = mBookNameStr;
            mPeopleNum.text = StringUtils.AddText(mPeopleNumStr, "人学习");
            mLessonDes.text = mIntroduce;
            mLessonDesFitter.enabled = true;
            // The chapter count fills both numbers, so 12 chapters gives 12 in total and 12
            // updated.
            mSerializeChapter.text = StringUtils.LinkText("共", mBookDataList.Count.ToString(), "讲/已更新", mBookDataList.Count.ToString(), "讲");
            // Short text keeps the fitter on and hides the button. Text taller than the base
            // height shows the button and turns the fitter off, leaving the block collapsed.
            if (mLessonDes.preferredHeight > mBaseDesHeight)
            {
                mDesButton.gameObject.SetActive(true);
                mLessonDesFitter.enabled = false;
            }
            else
                mDesButton.gameObject.SetActive(false);

            SortScrollView();
        }

        private void SortScrollView()
        {
            // Nothing is created or refreshed for an empty plan, so the previous rows stay in the
            // list.
            if (mBookDataList.Count == 0)
            {
                return;
            }

            // The first call initializes the list with the row count and the item callback. Later
            // calls either redraw the visible rows when the count is unchanged, or set the new
            // count with the second argument true.
            if (!mListView.mListViewInited)
            {
                mListView.InitListView(mBookDataList.Count, GetItemByIndex);
                return;
            }

            if (mListView.ItemTotalCount == mBookDataList.Count)
            {
                mListView.RefreshAllShownItem();
            }
            else
            {
                mListView.SetListItemCount(mBookDataList.Count, true);
            }
        }

        /// <summary>
        /// 获取单元格预制体
        /// </summary>
        /// <param name="loopListView2"></param>
        /// <param name="index">布局排序重index.</param>
        /// <returns>布局预制体.</returns>
        private LoopListViewItem2 GetItemByIndex(LoopListView2 loopListView2, int index)
        {
            // 如果0>index || index > 列表的总数则return default(LoopListViewItem2);
            if (index < 0 || index > mBookDataList.Count)
            {
                return default;
            }

            // 创建单元格预制体
            LoopListViewItem2 item = loopListView2.NewListViewItem("DetailItem");
            // Each row is a "DetailItem" prefab instance with a FreeZoneDetailContentItem
            // attached. It gets the chapter at this index, the book id from the parameter, the
            // index and the type code.
            FreeZoneDetailContentItem script = WObject.Create<FreeZoneDetailContentItem>(item.gameObject);
            script.SetContent(mBookDataList[index], BookIDTipe, index, MianFeiTypes);
            return item;
        }
    }
}
