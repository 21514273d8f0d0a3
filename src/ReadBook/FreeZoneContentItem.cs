/*
 * Renders one free-zone list row and turns a tap into navigation. SetContent fills the texts and
 * hides the divider where needed. It also loads the icon and, for freeType 3, fetches the plan
 * list to build the audio track list mBookYinPins. ClickItem later reads the stored mData,
 * ReadNum, ReadPlanNum and mBookYinPins, reports the study to the server, raises the shown learner
 * count, and opens the detail window or the audio player depending on freeType. SetContent must
 * run before any tap, since ClickItem dereferences mData.
 */
using System.Collections.Generic;
using SolreLor;
using MessageData;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 免费专区适配对象
    /// </summary>
    public class FreeZoneContentItem : WObject
    {
        /// <summary>
        /// 背景
        /// </summary>
        private Image mBG;
        /// <summary>
        /// 学习人数图片
        /// </summary>
        private Image mPeopleIcon;

        /// <summary>
        /// 头像
        /// </summary>
        private Image mIcon;

        /// <summary>
        /// 名称
        /// </summary>
        private Text mName;

        /// <summary>
        /// 描述
        /// </summary>
        private Text mDescription;

        /// <summary>
        /// 分割线
        /// </summary>
        private Image mCutLine;

        /// <summary>
        /// 学习人数
        /// </summary>
        private Text mPeopleNum;

        /// <summary>
        /// 总共多少集
        /// </summary>
        private Text mSum;

        /// <summary>
        /// 功能按钮-item
        /// </summary>
        private UIButtonExtension mItemButton;

        /// <summary>
        /// Row data from the last SetContent call; ClickItem and the icon-load guard both read it.
        /// </summary>
        private FreeZoneContentData mData;

        int IsReadNum;
        /// <summary>
        /// Parsed learner count, filled by int.TryParse in ClickItem; it is 0 whenever ReadNum is
        /// not a whole number.
        /// </summary>
        int MaxReadNum;
        string ReadNum;
        /// <summary>
        /// Lesson-count suffix such as "  共12节", built once the plan list loads and appended after
        /// the learner count text.
        /// </summary>
        string ReadPlanNum;
        /// <summary>
        /// Audio tracks built from the plan list in SetContent and handed to the audio player; it
        /// stays null until that request succeeds.
        /// </summary>
        List<BookYinPin> mBookYinPins;
        string tittle;

        /// <summary>
        /// Children are looked up by fixed names; if any name is missing from the prefab, Find
        /// returns null and the GetComponent call on it throws.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mBG = transform.Find("bg").GetComponent<Image>();
            mPeopleIcon = transform.Find("peopleIcon").GetComponent<Image>();
            mIcon = transform.Find("icon").GetComponent<Image>();
            mName = transform.Find("name").GetComponent<Text>();
            mDescription = transform.Find("description").GetComponent<Text>();
            mPeopleNum = transform.Find("peopleNum").GetComponent<Text>();
            mSum = transform.Find("sum").GetComponent<Text>();
            mCutLine = transform.Find("CutLine").GetComponent<Image>();
            // The click listener sits on the same bg object whose Image is mBG.
            mItemButton = transform.Find("bg").GetComponent<UIButtonExtension>();


        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mItemButton.onClick.AddListener(ClickItem);
        }

        /// <summary>
        /// Both id and freeType must be non-blank: id goes to the study-count request and freeType
        /// picks which window opens.
        /// </summary>
        private void ClickItem()
        {
            if (string.IsNullOrWhiteSpace(mData.id) || string.IsNullOrWhiteSpace(mData.freeType))
            {
                LogUtils.LogError("item value is Null");
                return;
            }

            // ReadNum holds the raw learner count from SetContent. A count that is not a whole
            // number (for example "1.2万") is passed on as it is and not incremented.
            bool isNum = int.TryParse(ReadNum, out MaxReadNum);
            string shownNum = isNum ? (MaxReadNum + 1).ToString() : ReadNum;
            // The count request runs alongside opening the window, while the detail window gets
            // shownNum at once. Its callback only updates this row's label and ReadNum. Example:
            // ReadNum "99" shows "100" in both places.
            CommonReqUtil.ReqGetFreeStudyNum(mData.id, () =>
            {
                if (isNum)
                {
                    ReadNum = (MaxReadNum + 1).ToString();
                    mPeopleNum.text = StringUtils.LinkText((MaxReadNum + 1).ToString(), "人学习", ReadPlanNum);
                }
            });
            int type;
            // A freeType that fails to parse gives 0, which is cast to the enum; if that matches
            // none of the three branches, the tap only sends the count request.
            int.TryParse(mData.freeType, out type);
            var mType = (UIFreeLessonWindow.FreeDataType)type;

            if (mType == UIFreeLessonWindow.FreeDataType.FamousLive) //名师直播课
            {
                // The live and quality branches pass identical data and differ only in this title
                // string.
                tittle = "名师直播课回放";
                //点击跳转
                TSingleton<UIManager>.Singleton.ShowWindow<UIFreeLessonDetailWindow>(
                    UIWindowType.UI_FREE_LESSON_DETAIL_WINDOW,
                    new FreeLessonDetailData()
                    {
                        Tittle = tittle,
                        BookName = mData.name,
                        PeopleNum = shownNum,
                        Description = mData.description,
                        Url = Utils.GetImageURL(mData.icon),
                        BookID = mData.bookID,
                        FreeType =mData.freeType,
                        MianFeiContent=mData.MianFeiContent,
                        MianFeiTitle=mData.MianFeiTitle,
                        MianFeiImg=mData.MianFeiImg,
                        MianFeiType=mData.MianFeiType ,
                        ID= mData.id 
                    }
                    ).UpdateMyData(mData.bookID, mData.freeType);
                return;
            }
            else if (mType == UIFreeLessonWindow.FreeDataType.FamousQuality) //名师精品课
            {
                tittle = "名师精讲课";
                //点击跳转
                TSingleton<UIManager>.Singleton.ShowWindow<UIFreeLessonDetailWindow>(
                    UIWindowType.UI_FREE_LESSON_DETAIL_WINDOW,
                    new FreeLessonDetailData()
                    {
                        Tittle = tittle,
                        BookName = mData.name,
                        PeopleNum = shownNum,
                        Description = mData.description,
                        Url = Utils.GetImageURL(mData.icon),
                        BookID = mData.bookID,
                        FreeType = mData.freeType,
                        MianFeiContent = mData.MianFeiContent,
                        MianFeiTitle = mData.MianFeiTitle,
                        MianFeiImg = mData.MianFeiImg,
                        MianFeiType = mData.MianFeiType,
                        ID = mData.id
                    }
                    ).UpdateMyData(mData.bookID, mData.freeType);
                return;
            }
            else if (mType == UIFreeLessonWindow.FreeDataType.EarAudio) //磨耳朵
            {
                tittle = "磨耳朵音频";
                // The audio player gets mBookYinPins as built by SetContent's plan request, and
                // its BOOKID is the row id rather than bookID.
                HotFixGlobal.AudioEntrance = true;
                TSingleton<UIManager>.Singleton.ShowWindow<UIAudioPayersWindow>(UIWindowType.UI_AUDIO_PLAYERS_WINDOW,
                     new AudioPayerParams()
                     {
                         bookImageURl = Utils.GetImageURL(mData.icon),
                         BookYinPins = mBookYinPins,
                         booknameText = mData.name,
                         IsShare = true,
                         MianFeiContent = mData.MianFeiContent,
                         MianFeiTitle = mData.MianFeiTitle,
                         MianFeiImg = mData.MianFeiImg,
 
                         BOOKID = mData.id,

                         StudentNum = shownNum
                     });

                return;
            }
        }

        /// <summary>
        /// 设置内容
        /// </summary>
        /// <param name="freeZoneContentData"></param>
        public void SetContent(FreeZoneContentData freeZoneContentData,bool isShowSum,int ListCount,int index,bool isMore = false)
        {
            mData = freeZoneContentData;
            mName.text = freeZoneContentData.name;
            mDescription.text = freeZoneContentData.description;
            ReadNum = freeZoneContentData.peopleNum;
            IsReadNum = index;

            // The first label has no lesson-count suffix; for freeType 3 it is replaced once the
            // plan list arrives.
            mPeopleNum.text = StringUtils.AddText(freeZoneContentData.peopleNum,"人学习");

            // Without isMore, the last row hides its divider (ListCount 4, index 3). With isMore,
            // the row at index 1 hides it instead.
            if ((ListCount - 1) == index && !isMore)
            {
                mCutLine.enabled = false;
            }

            if (isMore && index == 1)
            {
                mCutLine.enabled = false;
            }

            int free;
            int.TryParse(mData.freeType, out free);
            // Only freeType 3 fetches the plan. The callback reads the shared
            // GameData.GetFreeZonePlan that the request fills, not a value passed into the
            // callback.
            if (free == 3)
            {
                CommonReqUtil.ReqGetFreeZonePlan(mData.bookID, mData.freeType, () =>
                {
                    if (TSingleton<GameData>.Singleton.GetFreeZonePlan.data == null)
                    {
                        LogUtils.LogError("GameData.Singleton.GetFreeZoneList.data == null");
                        return;
                    }
                    var list = TSingleton<GameData>.Singleton.GetFreeZonePlan.data.FreePlanList;
                    if (list == null || list.Count == 0)
                    {
                        Toast.Show("请求数据失败");
                        return;
                    }
                    // Each plan entry is copied field by field into a new BookYinPin, keeping the
                    // server order.
                    mBookYinPins = new List<BookYinPin>();
                    mBookYinPins.Clear();
                    for (int i = 0; i < list.Count; i++)
                    {
                        var bookYinPin = new MessageData.BookYinPin();
                        bookYinPin.BoFangNum = list[i].BoFangNum;

                        bookYinPin.ShiChang = list[i].ShiChang;
                        bookYinPin.Name = list[i].Name;
                        bookYinPin.Id = list[i].Id;
                        bookYinPin.Sort = list[i].Sort;
                        bookYinPin.Url = list[i].Url;
                        mBookYinPins.Add(bookYinPin);

                    }

                    // Example: 12 entries give "  共12节", so the label reads count + "人学习" + "
                    // 共12节".
                    ReadPlanNum = StringUtils.LinkText("  共", mBookYinPins.Count.ToString(), "节");
                    mPeopleNum.text = StringUtils.LinkText(freeZoneContentData.peopleNum, "人学习", ReadPlanNum);
                });

            }
            // The icon loads asynchronously. The callback compares the captured data's icon with
            // the current mData, so a late download for data this row no longer shows is dropped.
            TSingleton<RTexture>.Singleton.LoadImgDownLoadOrLocal(Utils.GetImageURL(freeZoneContentData.icon), (string str, Texture2D tex) =>
            {
                if (freeZoneContentData.icon != mData.icon) return;
                // A pivot of Vector2.zero places the sprite's origin at its bottom-left corner.
                mIcon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            }, null, (string reult) => { LogUtils.Log("reult =  " + reult); });
        }

    }
}
