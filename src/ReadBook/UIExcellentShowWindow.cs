/*
 * Shows a book's homework wall and ranking list as two tabs, switched by toggles. AfterShow reads
 * the book id from the window parameter and sends two requests. The task-detail reply sizes the
 * homework loop list from the GameData singleton. The ranking reply looks up the rank widgets.
 * RefulshRank fills the player's own rank header and starts a coroutine that creates the first 20
 * rows, one per frame. After that, Update runs a scroll state machine that appends rows in batches
 * of 10 as the list is scrolled near its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using MessageData;
using MessageData.ReqTaskdetailsJsonTypes;
using SuperScrollView;
using MessageData.ReqBookRankingJsonTypes;
using UI = UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// Update, required by IUpdateInterface, is the per-frame hook that drives the paged loading of
    /// rank rows.
    /// </summary>
    public class UIExcellentShowWindow : WWindow, IUpdateInterface
    {
        #region Component

        private List<ZuoYeList> mHomeworkList;
        private UI.Button mButton_Back;
        private UI.Toggle mToggleHomeWorkWall;
        private UI.Toggle mToggleRank;

        private GameObject mObjHomeWorkWall;
        private GameObject mObjRank;

        private string mBookID;

        private GameObject mObjItemwall;
        private Transform mContentwall;
        private GameObject mObjNothingwall;

        private GameObject mObjImageFull;

        //排行榜

        private UI.Text mPaiming;
        private UI.Text mMyname;
        private UI.Text mJifen;
        private UI.RawImage mImghead;

        private GameObject mObjitemRank;
        private Transform mContentRank;
        private UI.Image[] mItembg;
        private UI.Image mImgJin;
        private UI.Image mImgYin;
        private UI.Image mImgTong;
        private List<QiTaRen> mRlist;

        /// <summary>
        /// The rank list's ScrollRect; its vertical velocity tells UpdateAddRank when a scroll
        /// starts and stops.
        /// </summary>
        ScrollRect mRect;

        /// <summary>
        /// Number of rank rows created so far; also the index of the next entry in mRlist to add.
        /// </summary>
        int mRankNow;
        /// <summary>
        /// Stays true while more rows may still be appended; cleared once the last entry has been
        /// added.
        /// </summary>
        bool mBUpdateAddRank;
        /// <summary>
        /// Scroll phase for UpdateAddRank: 0 waits for movement, 1 waits for the scroll to stop, 2
        /// checks the scroll position.
        /// </summary>
        int mRankState;

        /// <summary>
        /// Height of the most recently created rank row, used to compute the scroll threshold for
        /// loading more rows.
        /// </summary>
        float mCellHeight;

        string mComment;
        int mKeShiId;

        LoopListView2 mMyLoopList;

        #endregion

        #region ComponentFunc
        /// <summary>
        /// Finds the widgets under "bg" and wires the back button and both tab toggles. The rank
        /// widgets are not found here but later, in InitRank.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mHomeworkList = new List<ZuoYeList>();

            Transform trans = transform.Find("bg");
            mButton_Back = trans.Find("btn_back").GetComponent<UI.Button>();
            mButton_Back.onClick.AddListener(OnClickBack);
            mToggleHomeWorkWall = trans.Find("ToggleGroup/ToggleHomeWork").GetComponent<UI.Toggle>();
            mToggleHomeWorkWall.onValueChanged.AddListener(OnValueChangeWall);

            mToggleRank = trans.Find("ToggleGroup/ToggleRank").GetComponent<UI.Toggle>();
            mToggleRank.onValueChanged.AddListener(OnValueChangeRank);

            mObjHomeWorkWall = trans.Find("HomeWorkWall").gameObject;
            mObjRank = trans.Find("Rank").gameObject;
            mRect = mObjRank.transform.Find("RankView").GetComponent<ScrollRect>();

            mObjImageFull = transform.Find("bg/ImageFull/Image").gameObject;
            mObjImageFull.gameObject.SetActive(false);

            mMyLoopList = transform.Find("bg/HomeWorkWall/Scroll View").GetComponent<LoopListView2>();
            // Marking the loop list as not initialised makes the first createItem2 call go through
            // InitListView instead of SetListItemCount.
            mMyLoopList.mListViewInited = false;

            InitHomeWorkWall();

        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // The parameter is cast with "as". If it is missing or of another type, the error is
            // logged and neither request is sent, so mBookID stays unset.
            ExcellentShowWindowParam parm = mParam as ExcellentShowWindowParam;
            if (parm == null)
            {
                LogUtils.LogError("ExcellentShowWindowParam is null");
                return;
            }

            mBookID = parm.bkid;

            LogUtils.Log("书目ID：" + parm.bkid);
            // The callback takes no data; it reads the reply that was stored on the GameData
            // singleton.
            CommonReqUtil.ReqMyTaskDetail(SystemPrefs.Current().lastUserId, parm.bkid, () =>
            {
                // An empty reply only shows the "nothing" placeholder and returns, so the list
                // view keeps whatever it showed before.
                if (TSingleton<GameData>.Singleton.GetMyTakDetail.data.ZuoYeList.Count == 0)
                {
                    mObjNothingwall.SetActive(true);
                    return;
                }

                mHomeworkList.Clear();
                // The field now refers to the reply's own list object, not a copy of it.
                mHomeworkList = TSingleton<GameData>.Singleton.GetMyTakDetail.data.ZuoYeList;
                mObjNothingwall.SetActive(false);
                createItem2();
            });

            CommonReqUtil.ReqMyBookRanKing(SystemPrefs.Current().lastUserId, mBookID, () =>
              {
                  // The ranking reply switches to the homework tab before the rank widgets are
                  // looked up. The rank objects are only found in InitRank, so RefulshRank does
                  // nothing until this callback has finished.
                  SetObjShow(0);
                  InitRank();
              });
        }

        /// <summary>
        /// Stores the id and comment, then asks again for the task detail using mBookID. mBookID is
        /// only set in AfterShow, so this needs AfterShow to have run first.
        /// </summary>
        public void InitData(int id, string comment)
        {
            mKeShiId = id;
            mComment = comment;
            CommonReqUtil.ReqMyTaskDetail(SystemPrefs.Current().lastUserId, mBookID, () =>
              {
                  if (TSingleton<GameData>.Singleton.GetMyTakDetail.data.ZuoYeList.Count == 0)
                  {
                      mObjNothingwall.SetActive(true);
                      return;
                  }

                  mHomeworkList.Clear();
                  mHomeworkList = TSingleton<GameData>.Singleton.GetMyTakDetail.data.ZuoYeList;
                  mObjNothingwall.SetActive(false);
                  createItem2();
              });
        }
        void OnClickBack()
        {
            ToBack();
        }

        /// <summary>
        /// Only the switch-on event acts, so the other toggle's switch-off event in the group does
        /// nothing.
        /// </summary>
        void OnValueChangeWall(bool state)
        {
            if (state)
            {
                SetObjShow(0);
            }
        }
        void OnValueChangeRank(bool state)
        {
            if (state)
            {
                SetObjShow(1);
            }
        }

        /// <summary>
        /// 0 shows the homework wall. Any other value shows the rank panel and builds its rows if
        /// they are not there yet.
        /// </summary>
        void SetObjShow(int showid)
        {
            if (showid == 0)
            {
                mObjHomeWorkWall.SetActive(true);
                mObjRank.SetActive(false);
            }
            else
            {
                mObjHomeWorkWall.SetActive(false);
                mObjRank.SetActive(true);
                RefulshRank();
            }
        }
        #endregion

        #region HomeWorkWall

        void InitHomeWorkWall()
        {
            Transform trans = transform.Find("bg/HomeWorkWall");
            mObjItemwall = trans.Find("ScrollView/ItemHomeWorkWall").gameObject;
            mObjItemwall.SetActive(false);
            mContentwall = trans.Find("ScrollView/Viewport/Content");
            mObjNothingwall = trans.Find("nothing").gameObject;
            mObjNothingwall.SetActive(false);
      
        }

        /// <summary>
        /// Destroys the children under the wall's Content, then either creates the loop list with
        /// the item count or, if it already exists, resizes it.
        /// </summary>
        void createItem2()
        {
            for (int i = 0; i < (mContentwall).transform.childCount; i++)
            {
                UnityEngine.GameObject.Destroy((mContentwall).transform.GetChild(i).gameObject);
            }

            if (!mMyLoopList.mListViewInited)
            {
                // The loop list asks OnGetItemByIndex for the item at each visible index.
                mMyLoopList.InitListView(mHomeworkList.Count, OnGetItemByIndex);
            }
            else
            {
                mMyLoopList.SetListItemCount(mHomeworkList.Count);
            }
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            return null;
        }




        #endregion

        #region Rank

        /// <summary>
        /// Looks up the rank header and row widgets. The jin, yin and tong images and bg1 to bg3
        /// are sprite sources copied into the top three rows.
        /// </summary>
        void InitRank()
        {
            Transform trans = transform.Find("bg/Rank");
            mPaiming = trans.Find("myRankInfo/textMyRank").GetComponent<UI.Text>();
            mMyname = trans.Find("myRankInfo/textMyName").GetComponent<UI.Text>();
            mJifen = mMyname.transform.Find("gold/textMyScore2").GetComponent<UI.Text>();

            mImghead = trans.Find("myRankInfo/mask/myheadimg").GetComponent<UI.RawImage>();
            mObjitemRank = trans.Find("RankView/rank_template").gameObject;
            mObjitemRank.SetActive(false);
            mContentRank = trans.Find("RankView/view/content");

            // Index 0 to 2 maps to bg1 to bg3, which are used for ranks 1 to 3 in SetItemRank.
            mItembg = new UI.Image[3];
            for (int i = 0; i < mItembg.Length; i++)
            {
                mItembg[i] = trans.Find("imtag/bg" + (i + 1).ToString()).GetComponent<UI.Image>();
            }
            mImgJin = trans.Find("imtag/jin").GetComponent<UI.Image>();
            mImgYin = trans.Find("imtag/yin").GetComponent<UI.Image>();
            mImgTong = trans.Find("imtag/tong").GetComponent<UI.Image>();
        }
        /// <summary>
        /// Without flush, rows that already exist are kept, so switching back to the tab does not
        /// rebuild them. flush true destroys them and rebuilds from the stored ranking reply.
        /// </summary>
        public void RefulshRank(bool flush = false)
        {
            // The rank widgets are only looked up in InitRank, once the ranking reply is in.
            if (mContentRank == null)
            {
                return;
            }

            if (!flush && mContentRank.childCount > 0)
            {
                return;
            }

            for (int i = 0; i < mContentRank.childCount; i++)
            {
                UnityEngine.GameObject.Destroy(mContentRank.GetChild(i).gameObject);
            }

            mPaiming.text = TSingleton<GameData>.Singleton.GetMyBookRanking.data.PaiMing;
            mMyname.text = TSingleton<GameData>.Singleton.GetMyBookRanking.data.StudentInfo.StudentName;
            mJifen.text = TSingleton<GameData>.Singleton.GetMyBookRanking.data.StudentInfo.JiFen;
            // The header avatar loads asynchronously; success sets the texture and failure only
            // logs the result string.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(TSingleton<GameData>.Singleton.GetMyBookRanking.data.StudentInfo.Icon,
            (string str, Texture2D texture) =>
            {
                mImghead.texture = texture;
            },
            null,
            (string reult) =>
            {
                LogUtils.Log("reult =  " + reult);
            });

            // The coroutine runs through MethodManager rather than on this window's own
            // MonoBehaviour.
            MethodManager.Singleton.DoCoroutine(CreateItemRank());
        }


        /// <summary>
        /// Resets paging and creates up to 20 rows. Example: 7 entries gives mRankNow 7 and seven
        /// rows. With 35 entries, rows 1 to 20 are created here and the rest come from
        /// UpdateAddRank.
        /// </summary>
        IEnumerator CreateItemRank()
        {
            mRankNow = 20;
            mBUpdateAddRank = true;
            mRankState = 0;
            mRlist = TSingleton<GameData>.Singleton.GetMyBookRanking.data.QiTaRen;
            LogUtils.Log("count =" + mRlist.Count.ToString());
            if (mRankNow >= mRlist.Count)
            {
                mRankNow = mRlist.Count;
            }

            for (int i = 0; i < mRankNow; i++)
            {
                AddItemRank(i + 1, mRlist[i]);
                // Waiting for the end of each frame spreads the instantiation over frames, so one
                // row appears per frame.
                yield return new WaitForEndOfFrame();
            }
        }
        /// <summary>
        /// id is the 1-based rank shown on the row. The cell height is recorded on every add, so it
        /// reflects the latest row.
        /// </summary>
        private void AddItemRank(int id, QiTaRen data)
        {
            GameObject item = TSingleton<RPrefab>.Singleton.Instantiate(mObjitemRank, mContentRank);
            item.SetActive(true);
            mCellHeight = item.gameObject.transform.GetComponent<RectTransform>().sizeDelta.y;
            SetItemRank(item, id, data);
        }
        /// <summary>
        /// Names the row after its rank and fills in rank, score, name and avatar. Ranks 1 to 3
        /// swap the rank number for a medal sprite and background and use a white score. Other
        /// ranks show the number and use the oringC score colour.
        /// </summary>
        private void SetItemRank(GameObject go, int id, QiTaRen data)
        {
            go.name = id.ToString();

            UI.Text txrank = go.transform.Find("textRank").GetComponent<UI.Text>();
            txrank.text = id.ToString();

            UI.Image imrank = go.transform.Find("imrank").GetComponent<UI.Image>();

            UI.Text txscore = go.transform.Find("textName/textScore").GetComponent<UI.Text>();
            txscore.text = data.JiFen;

            // Unity Color channels run from 0 to 1, so each byte value is divided by 255.
            Color oringC = new Color();
            oringC.r = 255.0f / 255.0f;
            oringC.g = 154.0f / 255.0f;
            oringC.b = 71.0f / 255.0f;
            oringC.a = 1.0f;

            if (id == 1)
            {
                txrank.gameObject.SetActive(false);
                imrank.sprite = mImgJin.sprite;
                go.GetComponent<UI.Image>().sprite = mItembg[0].sprite;
                txscore.color = Color.white;
            }
            else if (id == 2)
            {
                txrank.gameObject.SetActive(false);
                imrank.sprite = mImgYin.sprite;
                go.GetComponent<UI.Image>().sprite = mItembg[1].sprite;
                txscore.color = Color.white;
            }
            else if (id == 3)
            {
                txrank.gameObject.SetActive(false);
                imrank.sprite = mImgTong.sprite;
                go.GetComponent<UI.Image>().sprite = mItembg[2].sprite;
                txscore.color = Color.white;
            }
            else
            {
                imrank.gameObject.SetActive(false);
                txrank.gameObject.SetActive(true);
                txscore.color = oringC;
            }


            UI.Text textname = go.transform.Find("textName").GetComponent<UI.Text>();
            textname.text = data.StuName;
            UI.RawImage text = go.transform.Find("mask/headimg").GetComponent<UI.RawImage>();

            // Each callback captures its own row's RawImage, so an avatar that arrives late still
            // lands on the right row.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(data.TouXiang,
            (string str, Texture2D texture) =>
            {
                text.texture = texture;
            },
            null,
            (string reult) =>
            {
                LogUtils.Log("reult =  " + reult);
            });
        }

        /// <summary>
        /// Steps through phases 0 to 2 once per call. In phase 2 it stays put, checking every
        /// frame, until the content has scrolled past the threshold. After appending it returns to
        /// phase 0.
        /// </summary>
        void UpdateAddRank()
        {
            if (!mBUpdateAddRank)
            {
                return;
            }

            if (mRankState == 0)
            {
                if (mRect.velocity.y != 0)
                {
                    mRankState = 1;
                }
                return;
            }
            if (mRankState == 1)
            {
                if (mRect.velocity.y == 0)
                {
                    mRankState = 2;
                }
                return;
            }

            if (mRankState == 2)
            {
                // Threshold is the cell height times (mRankNow - 11). Example: 20 rows at height
                // 100 means the content must be scrolled past y 900.
                if (mContentRank.GetComponent<RectTransform>().anchoredPosition.y > mCellHeight * (mRankNow - 11))
                {
                    // Adds the whole remainder when (Count - 1) - mRankNow is 10 or less. Example:
                    // Count 35, mRankNow 20 gives 14, so ranks 21 to 30 are added. The next pass
                    // gives 4, so ranks 31 to 35 are added and paging stops. With Count 31 and
                    // mRankNow 20 the value is exactly 10, so all 11 remaining rows are added at
                    // once.
                    if ((mRlist.Count - 1) - (mRankNow) <= 10)
                    {
                        for (int i = mRankNow; i < mRlist.Count; i++)
                        {
                            AddItemRank(i + 1, mRlist[i]);
                        }

                        mRankNow = mRlist.Count;
                        // Once cleared, later Update calls return at once until CreateItemRank
                        // runs again.
                        mBUpdateAddRank = false;
                        LogUtils.Log("最后一次");
                    }
                    else
                    {
                        for (int i = mRankNow; i < mRankNow + 10; i++)
                        {
                            AddItemRank(i + 1, mRlist[i]);
                        }
                        mRankNow += 10;
                        LogUtils.Log("添加10个滑块");
                    }
                    mRankState = 0;
                }
            }
        }

        #endregion

        #region Update
        /// <summary>
        /// Each call advances the rank paging by at most one step.
        /// </summary>
        public void Update()
        {
            UpdateAddRank();


        }
        #endregion
    }
}
