/*
 * Hosts the free-zone screen. On init it requests the free-zone course list and sorts each course
 * into the live, quality or audio list by its numeric type code. It then refreshes and reveals the
 * embedded UIFreeLessonPanel, which reads those public lists. AfterShow sets the top-bar title (a
 * different text during iOS review) and creates the panel once, hidden until the data arrives.
 * ShowMorePanel opens the separate more window with one category's full list, and curShowPanel
 * tracks the visible child panel so ChangeShowPanel can swap panels.
 */
using System.Collections.Generic;
using SolreLor;
using MessageData;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UIFreeLessonWindow : WWindow
    {
        [SerializeField]
        private Image image_bg;

        [SerializeField]
        private Button mBack;

        [SerializeField]
        private Empty4Raycast empty4raycast_btn_Back;

        [SerializeField]
        private Image image_img;

        [SerializeField]
        private Text mTittle;

        private UIFreeLessonPanel mUIFreeLessonPanel;
        private UIFreeMorePanel mUIFreeMorePanel;
        SolreLor.WObject curShowPanel;

        /// <summary>
        /// Public so UIFreeLessonPanel can read them. Entries are added only in the SetData request
        /// callback.
        /// </summary>
        public List<FreeZoneContentData> mLiveList = new List<FreeZoneContentData>();

        public List<FreeZoneContentData> mQualityList = new List<FreeZoneContentData>();

        public List<FreeZoneContentData> mAudioList = new List<FreeZoneContentData>();

        private List<ReqFreeZoneListJsonTypes.FreeZoneList> allFreeList;

  

        protected override void InitUI()
        {
            base.InitUI();
            image_bg = transform.Find("parent/TopBar/bg").GetComponent<Image>();
            mBack = transform.Find("parent/TopBar/btn_Back").GetComponent<Button>();
            empty4raycast_btn_Back = transform.Find("parent/TopBar/btn_Back").GetComponent<Empty4Raycast>();
            image_img = transform.Find("parent/TopBar/btn_Back/img").GetComponent<Image>();
            mTittle = transform.Find("parent/TopBar/tittle").GetComponent<Text>();

            // The request starts here in InitUI, before AfterShow creates the panel that its
            // callback refreshes.
            SetData();
        }

        //为了苹果审核专门做的逻辑：审核期间标题显示为体验专区
        protected override void AfterShow()
        {
            base.AfterShow();
            if (HotFixGlobal.IsIOSReview)
            {
                mTittle.text = "体验专区";
            }
            else
            {
                mTittle.text = "免费专区";
            }
            
            CreateOrigPanel();
        }

        protected override void OnHide()
        {
            base.OnHide();
            // Switching back on hide means the lesson panel is the one visible the next time the
            // window opens.
            ChangeShowPanel(mUIFreeLessonPanel);
        }

        private void CreateOrigPanel()
        {
            if (mUIFreeLessonPanel == null)
            {
                // The panel is created once under this window and becomes the current panel. It is
                // then hidden until the SetData callback activates it with data.
                mUIFreeLessonPanel = WObject.Create<UIFreeLessonPanel>(UIWindowType.UI_FREE_LESSON_PANEL, this.transform);
                ChangeShowPanel(mUIFreeLessonPanel);
                mUIFreeLessonPanel.SetActive(false);// 预先准备一个字结果页面

            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBack.onClick.AddListener(Onbtn_BackClicked);
        }

        private void Onbtn_BackClicked()
        {
            ToBack();
        }

        private void SetData()
        {//處理數據

            // A request is sent only when no free-zone list is cached yet.
            if (TSingleton<GameData>.Singleton.GetFreeZoneList.data == null)
            {
                CommonReqUtil.ReqGetFreeZoneList(() =>
              {
                  if (TSingleton<GameData>.Singleton.GetFreeZoneList.data == null)
                  {
                      Toast.Show("暂未有免费课程，敬请期待");
                      LogUtils.LogError("GameData.Singleton.GetFreeZoneList.data == null");
                      return;
                  }

                  allFreeList = TSingleton<GameData>.Singleton.GetFreeZoneList.data.FreeZoneList;
                  if (allFreeList == null)
                  {
                      return;
                  }

                  for (int i = 0; i < allFreeList.Count; i++)
                  {
                      FreeZoneContentData info = new FreeZoneContentData();
                      info.description = allFreeList[i].Introduce;
                      info.name = allFreeList[i].CourseName;
                      info.icon = allFreeList[i].Img;
                      info.peopleNum = allFreeList[i].StudyNum;
                      info.bookID = allFreeList[i].BookId;
                      info.id = allFreeList[i].Id;
                      info.freeType = allFreeList[i].MianFeiType;
                      info.MianFeiContent = allFreeList[i].MianFeiContent;
                      info.MianFeiImg = allFreeList[i].MianFeiImg;
                      info.MianFeiTitle = allFreeList[i].MianFeiTitle;
                      info.MianFeiType = allFreeList[i].MianFeiType;

                      // Type codes 1, 2 and 3 map to live, quality and audio. Zero, values above
                      // 3, negatives and non-numeric codes are all dropped; for example "2" goes
                      // to the quality list.
                      int freeType = 0;
                      if (int.TryParse(allFreeList[i].MianFeiType, out freeType))
                      {
                          if (freeType <= 3 && freeType != 0)
                          {
                              FreeDataType tempenum = (FreeDataType)freeType;
                              if (tempenum == FreeDataType.FamousLive)
                              {
                                  mLiveList.Add(info);
                              }
                              else if (tempenum == FreeDataType.FamousQuality)
                              {
                                  mQualityList.Add(info);
                              }else if(tempenum == FreeDataType.EarAudio){
                                  mAudioList.Add(info);
                              }
                          }
                      }
                  }

                  // The panel must exist at this point. SortScrollView re-reads the now filled
                  // lists and resizes the rows before the panel is shown.
                  mUIFreeLessonPanel.SortScrollView();
                  mUIFreeLessonPanel.SetActive(true);
              }
            ); 
               
            }

    
        }

        //切换目标面板
        private bool ChangeShowPanel(SolreLor.WObject target)
        {
            // Returns true only when the visible panel changed. Null and the already current panel
            // both return false without any change.
            if (target == null)
            {
                return false;
            }

            if (curShowPanel == null)
            {
                curShowPanel = target;
                curShowPanel.SetActive(true);
                return true;
            }
            else if (curShowPanel == target)
            {
                return false;
            }
            else
            {
                curShowPanel.SetActive(false);
                curShowPanel = target;
                curShowPanel.SetActive(true);
                return true;
            }
        }

        /// <summary>
        /// 展示 更多窗口 并指定显示种类参数
        /// </summary>
        /// <param name="freeZoneShowType"></param>
        public void ShowMorePanel(FreeZoneShowType freeZoneShowType)
        {
            // Opens the more window, then sets the category's bar state so that mTittle.text holds
            // the category title passed along with that category's list.
            UIFreeMorePanel ss =
                TSingleton<UIManager>.Singleton.ShowWindow<UIFreeMorePanel>(UIWindowType.UI_FREE_MORE_PANEL);
            if (freeZoneShowType == FreeZoneShowType.FamousTeacherLive)
            {
                ChangeUpBarState(UpBarType.FamousLive);
                ss.UpdateScrollView(mLiveList,mTittle.text);
            }else if (freeZoneShowType == FreeZoneShowType.FamousTeacherQuality)
            {
                ChangeUpBarState(UpBarType.FamousQuality);
                ss.UpdateScrollView(mQualityList,mTittle.text);
            }else if (freeZoneShowType == FreeZoneShowType.EarAudio)
            {
                ChangeUpBarState(UpBarType.EarAudio);
                ss.UpdateScrollView(mAudioList,mTittle.text);
            }
            // Runs after every category: the back button and title go back to the free-zone state
            // right after the list is handed over.
            ChangeUpBarState(UpBarType.FreeZone);
        }

        public void ChangeUpBarState(UpBarType upBarType)
        {
            // All listeners are removed first so the back button has exactly one handler,
            // including the one added in AddEvent.
            mBack.onClick.RemoveAllListeners();
            if (upBarType == UpBarType.FreeZone)
            {//免费专区点击事件
                mBack.onClick.AddListener(Onbtn_BackClicked);
                if (HotFixGlobal.IsIOSReview)
                {
                    mTittle.text = "体验专区";
                }
                else
                {
                    mTittle.text = "免费专区";
                }

            }else if (upBarType == UpBarType.FamousLive)
            {//名师直播课回放点击事件
                // In a category state, back returns to the lesson panel and restores the free-zone
                // bar instead of leaving the window.
                mBack.onClick.AddListener(() =>
                {
                    ChangeShowPanel(mUIFreeLessonPanel);
                    ChangeUpBarState(UpBarType.FreeZone);
                });
                mTittle.text = "名师直播课回放";
            }else if (upBarType == UpBarType.FamousQuality)
            {//名师精讲课点击事件
                mBack.onClick.AddListener(() =>
                {
                    ChangeShowPanel(mUIFreeLessonPanel);
                    ChangeUpBarState(UpBarType.FreeZone);
                });
                mTittle.text = "名师精讲课";
            }else if (upBarType == UpBarType.EarAudio)
            {//磨耳朵音频
                mBack.onClick.AddListener(() =>
                {
                    ChangeShowPanel(mUIFreeLessonPanel);
                    ChangeUpBarState(UpBarType.FreeZone);
                });
                mTittle.text = "磨耳朵音频";
            }
        }
        //每个模块数据枚举
        public enum FreeDataType
        {
            /// <summary>
            /// Values match the numeric type codes parsed in SetData.
            /// </summary>
            FamousLive = 1,
            FamousQuality = 2,
            EarAudio = 3
        }

        public enum UpBarType
        {
            /// <summary>
            /// FreeZone rebinds back to leaving the window; the other states rebind it to return to
            /// the lesson panel.
            /// </summary>
            FreeZone = 0,//免费专区
            FamousLive = 1,//名师直播课回放
            FamousQuality = 2,//名师精讲课
            EarAudio = 3 //磨耳朵音频
        }
    }
}
