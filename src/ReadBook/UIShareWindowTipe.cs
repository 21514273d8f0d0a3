/*
 * Shows a two-page poster carousel and shares the second poster to WeChat. The loop list is built
 * once, on first show. OnGetItemByIndex makes each page from its own prefab, and SetContent wires
 * page 0's custom poster button and count label and fetches a QR code image for page 1. Drag end
 * picks the page to snap to, and each snap change refreshes the page counter and poster name.
 * Sharing first makes sure page 1 exists, then at the end of a frame draws the QR code into the
 * poster, writes it as a PNG in the temp folder and passes that path to the share call.
 */
using System;
using System.Collections;
using SolreLor;
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;
namespace ReadBook
{
    public class UIShareWindowTipe : WWindow
    {
        private LoopListView2 mLoopList;
        private ScrollRect mScrollRect;

        /// <summary>
        /// Number of carousel pages; the list setup and UpdateAllDots both use it.
        /// </summary>
        private int ITEMCOUNT = 2;

        /// <summary>
        /// Upper bound for the page index that UpdateAllDots will show.
        /// </summary>
        private int mPageCount = 2;

        /// <summary>
        /// Last index built by OnGetItemByIndex; the list moves to it at setup, where it is still
        /// 0.
        /// </summary>
        private int CurrentIndex = 0;

        /// <summary>
        /// Number formatted into page 0's count label.
        /// </summary>
        private int makeCount = 4256;
        private Text mPage;
        private Text mHaiBaoName;

        //退出
        private UIButtonExtension mBack;
        //朋友
        private UIButtonExtension mWechatFriends;
        //微信
        private UIButtonExtension mWechat;
        //保存
        private UIButtonExtension mSaveBtn;
        //个性化
        private Image mReceive;
        //整本书定制化
        private Image mReceive1_Cutom;
        //制造人数
        private Text mMakeCount;

        /// <summary>
        /// 跳转到个制化定制最外层按钮点击
        /// </summary>
        private UIButtonExtension mReceive_Cutom_Btn;

        /// <summary>
        /// Poster names by page: 0 is the custom poster, 1 the whole-book poster.
        /// </summary>
        String[] haiBaoNameArray = new string[] { "个性化海报", "整本书推荐海报" };

        private CircleImage mHead;

        string shareURL;

        private string ShareTitle;

        private string ShareContent;

        string headUrl;

        string studentName;

        /// <summary>
        /// Appended to PathUtils.TempPath to give the path of the shared file.
        /// </summary>
        string fileName = "/haibao.png";

        byte[] shareTex;

        private string QRUrl;

        private Image mQRCodeImage;

        private TimeLine mTimeLine;

        /// <summary>
        /// Empty until a capture has written the poster; the share step does nothing while it is
        /// empty.
        /// </summary>
        private string imgpath;


        protected override void InitUI()
        {
            base.InitUI();
            mLoopList = transform.Find("Parent/BtnEvent/ScrollView").GetComponent<LoopListView2>();
            mScrollRect = transform.Find("Parent/BtnEvent/ScrollView").GetComponent<ScrollRect>();

            // Marking the list as not set up makes the first OnShow run the setup in
            // UpdateLoopView.
            mLoopList.mListViewInited = false;
            mBack = transform.Find("Parent/top/btn_back").GetComponent<UIButtonExtension>();

            mWechatFriends = transform.Find("Parent/BtnEvent/MoveEvent/WechatFriends").GetComponent<UIButtonExtension>();
            mWechat = transform.Find("Parent/BtnEvent/MoveEvent/Wechat").GetComponent<UIButtonExtension>();
            mSaveBtn = transform.Find("Parent/BtnEvent/MoveEvent/SaveBtn").GetComponent<UIButtonExtension>();

            mHead = transform.Find("Parent/BtnEvent/heading").GetComponent<CircleImage>();

            mPage = transform.Find("Parent/down/page").GetComponent<Text>();
            mHaiBaoName = transform.Find("Parent/down/haiBaoName").GetComponent<Text>();

        }

        protected override void OnShow()
        {
            base.OnShow();
            UpdateLoopView();
        }

        /// <summary>
        /// 刷新轮播节点
        /// </summary>
        void UpdateLoopView()
        {
            // Setup runs once; later shows keep the existing list and its position.
            if (mLoopList.mListViewInited == false)
            {
                LoopListViewInitParam copyParam = LoopListViewInitParam.CopyDefaultInitParam();
                copyParam.mSnapVecThreshold = 99999f;
                copyParam.mSmoothDumpRate = 0.2f;
                mLoopList.mOnEndDragAction = OnEndDrag;
                mLoopList.mOnBeginDragAction = OnBeginDrag;
                mLoopList.mOnSnapNearestChanged = OnSnapNearestChanged;
                // InitListView builds ITEMCOUNT pages through OnGetItemByIndex, and the list then
                // jumps to CurrentIndex.
                mLoopList.InitListView(ITEMCOUNT, OnGetItemByIndex, copyParam);
                mLoopList.MovePanelToItemIndex(CurrentIndex, 0);
            }
        }

        void OnEndDrag()
        {
            // Positive x velocity means the content is moving right, toward earlier pages.
            float vec = mLoopList.ScrollRect.velocity.x;
            int itemIndex = mLoopList.CurSnapNearestItemIndex; ;
            LoopListViewItem2 nearestItem = mLoopList.GetShownItemByItemIndex(itemIndex);
            if (nearestItem == null)
            {
                mLoopList.ClearSnapData();
                return;
            }
            // Below 50 the drag counts as slow, and the list settles back on the nearest page.
            if (Mathf.Abs(vec) < 50)
            {
                mLoopList.SetSnapTargetItemIndex(itemIndex);
                return;
            }
            Vector3 v = mLoopList.GetItemCornerPosInViewPort(nearestItem, ItemCornerEnum.LeftTop);
            // The nearest page's left-top corner tells where it sits: above 0 it is shifted right,
            // so a rightward fling goes back a page and a leftward one stays; below 0, a rightward
            // fling stays and a leftward one goes on a page; at exactly 0 the fling direction
            // alone picks the neighbour. For example, page 1 with its corner at x = 30 and
            // velocity 200 snaps to page 0.
            if (v.x > 0)
            {
                if (vec > 0)
                {
                    mLoopList.SetSnapTargetItemIndex(itemIndex - 1);
                }
                else
                {
                    mLoopList.SetSnapTargetItemIndex(itemIndex);
                }
            }
            else if (v.x < 0)
            {
                if (vec > 0)
                {
                    mLoopList.SetSnapTargetItemIndex(itemIndex);
                }
                else
                {
                    mLoopList.SetSnapTargetItemIndex(itemIndex + 1);
                }
            }
            else
            {
                if (vec > 0)
                {
                    mLoopList.SetSnapTargetItemIndex(itemIndex - 1);
                }
                else
                {
                    mLoopList.SetSnapTargetItemIndex(itemIndex + 1);
                }
            }
        }

        void OnBeginDrag()
        {
        }
        void OnSnapNearestChanged(LoopListView2 listView, LoopListViewItem2 item)
        {
            // The counter is refreshed from the list's current nearest index, not from the item
            // passed in.
            UpdateAllDots();
        }

        /// <summary>
        /// 刷新刻度条状态
        /// </summary>
        void UpdateAllDots()
        {
            int firstIndex = mLoopList.CurSnapNearestItemIndex;
            int tmpCount = ITEMCOUNT;
            int tmpIndex = 0;
            int offset = 1;
            int val1 = firstIndex;

            if (val1 >= 0)
            {
                // Maps the nearest index onto 0..ITEMCOUNT-1: with 2 pages, 3 gives 3%2-1+1 = 1,
                // -3 gives -1+2-1 = 0, and -1 gives -1+2 = 1.
                tmpIndex = ((val1 % tmpCount) - 1 + offset);
                tmpIndex = Math.Min(tmpIndex, ITEMCOUNT - 1);
            }
            else if (Mathf.Abs(val1 / tmpCount) >= 1)
                tmpIndex = ((val1 % tmpCount) + tmpCount - 1);
            else
                tmpIndex = ((val1 % tmpCount) + tmpCount);



            firstIndex = tmpIndex;
            // An index outside the page range leaves the counter and name as they were.
            if (firstIndex < 0)
            {
                return;
            }
            if (firstIndex >= mPageCount)
            {
                return;
            }
            if (firstIndex >= ITEMCOUNT)
            {
                return;
            }
            // Page 0 shows 1/2 and any later page 2/2, with the current number coloured.
            mPage.text = "<color=#FF6E50>" + (firstIndex > 0 ? "2" : "1") + "</color>/2";
            mHaiBaoName.text = haiBaoNameArray[firstIndex];
        }

        LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            // Negative indexes produce no page.
            if (index < 0)
            {
                return null;
            }
            LoopListViewItem2 item = null;
            CurrentIndex = index;

            // Each page has its own prefab, named Recevie followed by the index.
            string tmpId = "Recevie" + index.ToString();
            item = loopList.NewListViewItem(tmpId);
            item.name = index.ToString();

            if (item.IsInitHandlerCalled == false)
            {
                item.IsInitHandlerCalled = true;
            }

            // SetContent finds page parts by path under Content/0 and Content/1, which match the
            // item name set above.
            SetContent(index);

            return item;
        }

        /// <summary>
        ///  设置内容
        /// </summary>
        /// <param name="index"></param>
        private void SetContent(int index)
        {

            if (index == 0)
            {
                mReceive1_Cutom = transform.Find("Parent/BtnEvent/ScrollView/Viewport/Content/0/bg").GetComponent<Image>();
                mReceive_Cutom_Btn = transform.Find("Parent/BtnEvent/ScrollView/Viewport/Content/0/bg").GetComponent<UIButtonExtension>();
                mMakeCount = transform.Find("Parent/BtnEvent/ScrollView/Viewport/Content/0/makeCount").GetComponent<Text>();
                // The label's own text is the format string, so its {0} receives makeCount, 4256.
                mMakeCount.text = string.Format(mMakeCount.text, makeCount);
                // Item 0 may be rebuilt, so the listener is removed before it is added again.
                mReceive_Cutom_Btn.onClick.RemoveListener(OnJumpCutomHaiBao);
                mReceive_Cutom_Btn.onClick.AddListener(OnJumpCutomHaiBao);
            }
            else if (index == 1)
            {
                mQRCodeImage = transform.Find("Parent/BtnEvent/ScrollView/Viewport/Content/1/QRCode").GetComponent<Image>();
                mReceive = transform.Find("Parent/BtnEvent/ScrollView/Viewport/Content/1/bg").GetComponent<Image>();
                LogUtils.Log("进入获取二维码");
                // The QR image is requested each time page 1 is built, and the callback reads the
                // result from GameData.
                CommonReqUtil.ReqGetQRCodes(URLS.TIYANKE, () =>
                {

                    if (string.IsNullOrEmpty(TSingleton<GameData>.Singleton.GetQRCode.data.url))
                    {
                        LogUtils.Log("二维码空");
                        return;
                    }
                    // The returned url is joined after the native host before the image is loaded.
                    QRUrl = StringUtils.LinkText(TSingleton<Native>.Singleton.Host, TSingleton<GameData>.Singleton.GetQRCode.data.url);
                    LogUtils.Log("进入获取二维码  = " + QRUrl);
                    RTexture.Singleton.LoadImgDownLoadOrLocal(QRUrl, (string str, Texture2D tex) =>
                    {
                        // The sprite covers the whole downloaded texture, with its pivot at the
                        // lower-left corner.
                        mQRCodeImage.sprite = UnityEngine.Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                        LogUtils.Log("mQRCodeImage.sprite  = " + mQRCodeImage.sprite);
                    },null,(string reult)=> {
                        LogUtils.Log("reult =  " + reult);
                    });
                });
            }
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBack.onClick.AddListener(OnBack);

            mWechatFriends.onClick.AddListener(OnOpenFriend);
            mWechat.onClick.AddListener(OnOpenWechat);
        }

        /// <summary>
        /// 定制化海报
        /// </summary>
        private void OnJumpCutomHaiBao()
        {
            // Opens the web share panel window, where the custom poster is chosen.
            LogUtils.LogError(" UIShareWindowTipe   OnJumpCutomHaiBao ");
            //跳出网页用来选择界面的开关
            TSingleton<UIManager>.Singleton.ShowWindow<WebSharePanel>(UIWindowType.UI_WEB_SHARE_PANEL);
        }

        /// <summary>
        /// 朋友圈
        /// </summary>
        private void OnOpenFriend()
        {
            if (!IsHasWechat())
            {
                return;
            }
            LogUtils.LogError(" UIShareWindowTipe   OnOpenFriend 跳转朋友圈");
            // The capture runs on MethodManager's coroutine runner, not on this window.
            MethodManager.Singleton.DoCoroutine(CaptureCoroutine(PlatformType.WeChatMoments));
        }

        /// <summary>
        /// 打开微信
        /// </summary>
        private void OnOpenWechat()
        {
            if (!IsHasWechat())
            {
                return;
            }
            LogUtils.LogError(" UIShareWindowTipe   OnOpenWechat 打开微信");
            MethodManager.Singleton.DoCoroutine(CaptureCoroutine(PlatformType.WeChat));
        }

        private IEnumerator CaptureCoroutine(PlatformType type)
        {
            LogUtils.LogError(" UIShareWindowTipe   CaptureCoroutine type = " + type);
            // The QR code must be drawn onto the poster and the PNG written before sharing reads
            // imgpath. The shared poster is page 1, so it is built first if it has never been
            // shown.
            if (mReceive == null)
            {
                mLoopList.MovePanelToItemIndex(1, 0);
            }
            // The share coroutine starts only after the capture has finished.
            yield return MethodManager.Singleton.DoCoroutine(CaptureCoroutineQRCODE());
            MethodManager.Singleton.DoCoroutine(ShareImageToWeChatComent(type));
        }

        private IEnumerator CaptureCoroutineQRCODE()
        {
            // The capture starts only after the current frame has been drawn.
            yield return new WaitForEndOfFrame();
            Image image = mReceive;
            LogUtils.LogError(" UIShareWindowTipe   CaptureCoroutine mReceive = " + mReceive);
            // Both textures are redrawn into readable RGBA32 copies; the QR code is scaled to 121
            // by 119 pixels.
            Texture2D backGroundTexture_2D = PictureVonversion2D(image.mainTexture, image.mainTexture.width, image.mainTexture.height);
            Texture2D QRCodeTexture2D = PictureVonversion2D(mQRCodeImage.overrideSprite.texture, 121, 119);
            // The sprite rect uses mReceive.mainTexture, still the old poster texture here, and
            // the mixed texture has that same size.
            mReceive.sprite = UnityEngine.Sprite.Create(MixImagAndQRCode(backGroundTexture_2D, QRCodeTexture2D), new UnityEngine.Rect(0, 0, mReceive.mainTexture.width, mReceive.mainTexture.height), Vector2.zero);


            imgpath = PathUtils.TempPath + fileName;

            // Two PNGs of the mixed poster are written: the shared one at imgpath and a second one
            // named haibaohaibao.png.
            SaveSharePicture(imgpath, (mReceive.mainTexture as Texture2D).EncodeToPNG());
            SaveSharePicture(PathUtils.TempPath + "haibaohaibao.png", mReceive.sprite.texture.EncodeToPNG());
        }

        private void SaveSharePicture(string imagepath, byte[] bytes)
        {
            // The temp folder is created if it is missing, so that File.Open has a directory to
            // write into.
            if (!System.IO.Directory.Exists(PathUtils.TempPath))
            {
                LogUtils.LogError(" FileStream  不存在目录 = " + PathUtils.TempPath);
                System.IO.Directory.CreateDirectory(PathUtils.TempPath);
            }

            using (System.IO.FileStream FS = System.IO.File.Open(imagepath, System.IO.FileMode.Create))
            {
                LogUtils.LogError("FileStream  开始");
                // FileMode.Create empties an existing file, so this seek lands at the start and
                // the bytes replace the old content.
                FS.Seek(FS.Length, System.IO.SeekOrigin.Begin);
                byte[] Bt = bytes;
                FS.Write(Bt, 0, Bt.Length);
                FS.Flush();
                FS.Close();
                FS.Dispose();
                LogUtils.LogError("FileStream  结束");
            }
        }

        public static Texture2D MixImagAndQRCode(Texture2D tex_base, Texture2D tex_code)
        {
            Debug.Log("tex_code.width:" + tex_code.width);
            Debug.Log("tex_code.height:" + tex_code.height);
            // tex_new is the same object as tex_base, so the base texture is changed in place and
            // returned.
            Texture2D tex_new = tex_base;
            // Both parts are int divisions, so when the code is smaller than the base each is 0,
            // and the code's lower-left pixel lands at (39, 15) on the base.
            Vector2 offset = new Vector2((tex_base.width - tex_code.width) / tex_base.width, (tex_base.height - tex_code.height) / tex_base.height);
            for (int x = 0; x < tex_code.width; x++)
            {
                for (int y = 0; y < tex_code.height; y++)
                {
                    float off_x = offset.x * tex_code.width + x + 39;
                    float off_y = offset.y * tex_code.height + y + 15;
                    Color colorCode = tex_code.GetPixel(x, y);
                    tex_new.SetPixel((int)off_x, (int)off_y, colorCode);
                }
            }
            // Apply uploads the changed pixels so that a sprite made from the texture shows them.
            tex_new.Apply();
            return tex_new;
        }

        private Texture2D PictureVonversion2D(Texture texture, int width, int height)
        {
            //texture to texture2D
            Texture2D tmp = new Texture2D(width, height, TextureFormat.RGBA32, false);
            RenderTexture currentRT = RenderTexture.active;
            // Blit scales the source to the temporary texture, so width and height set the size of
            // the result.
            RenderTexture renderTex = RenderTexture.GetTemporary(width, height, 32);
            Graphics.Blit(texture, renderTex);
            RenderTexture.active = renderTex;
            // ReadPixels reads from the active render texture, hence the swap; the previous one is
            // restored and the temporary texture released afterwards.
            tmp.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
            tmp.Apply();
            RenderTexture.active = currentRT;
            RenderTexture.ReleaseTemporary(renderTex);
            return tmp;
        }

        private IEnumerator ShareImageToWeChatComent(PlatformType type)
        {
            yield return new WaitForEndOfFrame();

            LogUtils.LogError("UIShareWindowTipe ShareImageToWeChatComent 分享资源path：" + imgpath);

            // Only the two WeChat targets share, and only after a capture has set imgpath.
            if (type == PlatformType.WeChat || type == PlatformType.WeChatMoments)
            {
                if (!string.IsNullOrEmpty(imgpath))
                {
                    //需要分享的平台,分享内容对象
                    LogUtils.LogError("UIShareWindowTipe   ShareImageToWeChatComent  调用分享,ShareByPlatform type ：" + type);
                    ShareManeger.ShareByPlatform(type, imgpath);
                }
            }
        }

        /// <summary>
        /// 检测是否可以分享
        /// </summary>
        /// <returns></returns>
        private bool IsHasWechat()
        {
            // Without WeChat installed, a toast is shown and the share stops.
            if (!ShareManeger.HasInstalled_WX())
            {
                Toast.Show("无法分享");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="Timer"></param>
        private void GetBtnState(int Timer)
        {
            // Any running timer is unregistered before a new one replaces it, so this field tracks
            // one timer at a time.
            if (mTimeLine != null)
            {
                TimerManager.UnRegister(mTimeLine);
            }
            mTimeLine = TimerManager.Register(Timer, (timeEnd) =>
            {
                // The save button is enabled only when the timer reports its end.
                if (timeEnd.IsEnd())
                {
                    mSaveBtn.enabled = true;
                }
            }, true);
        }

        private void OnBack()
        {
            // The timer is paused and unregistered before the window closes.
            if (mTimeLine != null)
            {
                mTimeLine.Pause();
                TimerManager.UnRegister(mTimeLine);
            }
            ToBack();
        }
    }
}
