/*
 * Shows the leaderboard: the signed-in user's own rank row, the top three entries in fixed podium
 * slots, and every later entry in a SuperScrollView list. AfterShow requests rank data for the
 * last user id and draws only in the request's callback, through InitData, which reads
 * GameData.Singleton.GetMyRank. InitData splits the entry list so that the podium gets indices 0
 * to 2 and the scroll list gets the rest, which OnGetItemByIndex binds to RankItem rows.
 */
using MessageData;
using System;
using System.Collections.Generic;
using SuperScrollView;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
namespace ReadBook
{
    public class UIRankWindow : WWindow
    {
        private Button butong_back;
        private SuperScrollView.LoopListView2 mMyLoopList;
        private Text text_textRank;
        private CircleImage circleimage_headimg;
        private Text text_textName;
        private Text text_textScore;
        private UnityEngine.GameObject mRankItem1;
        private UnityEngine.GameObject mRankItem2;
        private UnityEngine.GameObject mRankItem3;

        /// <summary>
        /// 排行榜第3名以后的数据
        /// </summary>
        private List<ReqMyRankJsonTypes.QiTaRen> mRlist;
        /// <summary>
        /// Entries from index 3 on, indexed again from 0 for the scroll list.
        /// </summary>
        private List<ReqMyRankJsonTypes.QiTaRen> mTempRlist;

       


        protected override void InitUI()
        {
            base.InitUI();

            Transform mtranstogglegroup_Toggleroup1 = transform.Find("parent");
            this.butong_back = mtranstogglegroup_Toggleroup1.Find("top/btn_Back").GetComponent<UnityEngine.UI.Button>();
            this.butong_back.onClick.AddListener(this.OnClickBack);
           

            this.mMyLoopList = this.transform.Find("parent/ScrollView").GetComponent<SuperScrollView.LoopListView2>();
            // Cleared so that the first InitData builds the list; later responses only set a new
            // count.
            this.mMyLoopList.mListViewInited = false;
            if (mTempRlist == null)
            {
                mTempRlist = new List<ReqMyRankJsonTypes.QiTaRen>();
            }
            mTempRlist.Clear();

            this.text_textRank = this.transform.Find("parent/myitem/textRank").GetComponent<Text>();
            this.circleimage_headimg = this.transform.Find("parent/myitem/headimg").GetComponent<CircleImage>();
            this.text_textName = this.transform.Find("parent/myitem/textName").GetComponent<Text>();
            this.text_textScore = this.transform.Find("parent/myitem/textScore").GetComponent<Text>();
            this.mRankItem1 = this.transform.Find("parent/Panel/item1").gameObject;
            this.mRankItem2 = this.transform.Find("parent/Panel/item2").gameObject;
            this.mRankItem3 = this.transform.Find("parent/Panel/item3").gameObject;


        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // Drawing waits for the response, so the rows stay as laid out until InitData runs.
            CommonReqUtil.ReqMyRank(SystemPrefs.Current().lastUserId,
                ()=> 
                {
                    InitData();
                });

        }

        /// <summary>
        ///  初始化数据
        /// </summary>
        void InitData()
        {
            if (GameData.Singleton.GetMyRank == null || GameData.Singleton.GetMyRank.data == null)
            {
                LogUtils.LogError("GameData.Singleton.GetMyRank == null GameData.Singleton.GetMyRank.data = null");
                return;
            }

            

            this.mRlist = GameData.Singleton.GetMyRank.data.QiTaRen;

            // Without the entry list, nothing is drawn, not even the user's own row.
            if (this.mRlist == null) 
            {
                return;
            }
            if (mTempRlist == null)
            {
                mTempRlist = new List<ReqMyRankJsonTypes.QiTaRen>();
            }
            mTempRlist.Clear();

            // With 10 entries, the podium takes indices 0, 1 and 2 and mTempRlist gets the other
            // 7, so list row 0 shows entry 3.
            for (int i = 0; i < this.mRlist.Count; ++i)
            {
                if (i > 2)
                {
                    mTempRlist.Add(this.mRlist[i]);
                }
            }


            text_textRank.text = GameData.Singleton.GetMyRank.data.PaiMing;
            text_textName.text = GameData.Singleton.GetMyRank.data.StudentInfo.StudentName;
            text_textScore.text = GameData.Singleton .GetMyRank.data.StudentInfo.ChangXiangJiFen;

            if (!mMyLoopList.mListViewInited)
            {
                mMyLoopList.InitListView(mTempRlist.Count, this.OnGetItemByIndex);
            }
            else
            {
                mMyLoopList.SetListItemCount(mTempRlist.Count);
            }
            
            // Each podium slot is filled only when its entry exists, with index -1 so its
            // background stays hidden; with two entries, the third slot keeps its prefab content.
            if (mRlist.Count > 0)
            {
                RankItem mRankItem1Item = WObject.Create<RankItem>(mRankItem1);
                mRankItem1Item.SetContent(mRlist[0],-1);

            }
            if (mRlist.Count > 1)
            {
                RankItem mRankItem1Item = WObject.Create<RankItem>(mRankItem2);
                mRankItem1Item.SetContent(mRlist[1],-1);
            }
            if (mRlist.Count > 2)
            {
                RankItem mRankItem1Item = WObject.Create<RankItem>(mRankItem3);
                mRankItem1Item.SetContent(mRlist[2],-1);
            }

            // The user's own avatar comes from StudentInfo.Icon.
            Utils.GetRealPictures(GameData.Singleton.GetMyRank.data.StudentInfo.Icon, circleimage_headimg);

        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mTempRlist.Count)
            {
                return null;
            }

            ReqMyRankJsonTypes.QiTaRen itemData = mTempRlist[index];
            if (itemData == null)
            {
                return null;
            }
            LoopListViewItem2 item = loopList.NewListViewItem("item_template");
            RankItem UIR_template = WObject.Create<RankItem>(item.gameObject);
            // The list index is passed on, so RankItem hides the background for row 0 and shows it
            // for later rows.
            UIR_template.SetContent(itemData,index);

            return item;

        }

        void OnClickBack()
        {
            ToBack();
        }


    }
}
