/*
 * Lists ideas written about books as cards, either the user's own from GameDataManager or another
 * student's from a JSON reply, and opens a book's detail page or an idea's detail page when a card
 * is tapped. AfterShow loads the user's own list unless the shared flag Client.Utils.IsMyOther is
 * set, in which case OnClickOthreStudent fills the list from JSON. Each card is cloned from the
 * hidden template and its click handlers capture that entry's values; OnClickMessage copies them
 * into the fields and forwards them to the detail window.
 */
using SolreLor;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReadBook
{
    public class UIMyThinkWindow : WWindow
    {
        // 通知 UI 变量
        Button butong_back;

        /// <summary>
        /// 点击的想法的ID
        /// </summary>
        private string ID;
        /// <summary>
        /// These fields hold the values of the last card passed to OnClickMessage, which forwards
        /// them to the detail window.
        /// </summary>
        private string FengMianImgIndex;
        private string bookname;
        private string content;
        private string time;
        private string zanCount;
        private bool YiZan;
        private string ShuId;
        private string pingluncount;
        private string studentName;
        private string HeadMask;
        Transform mymind_scrollview;
        Transform template_mymind;
        /// <summary>
        /// Book ID of the last book card tapped.
        /// </summary>
        string messageID;
        Transform nothing;

        protected override void InitUI()
        {
            base.InitUI();
            mymind_scrollview = CanvasManager.FindGameObj<Transform>(transform, "mymind_scrollview");
            mymind_scrollview.gameObject.SetActive(false);
            template_mymind = CanvasManager.FindGameObj<Transform>(mymind_scrollview, "mymessage");
            template_mymind.gameObject.SetActive(false);

            butong_back = transform.Find("top/btn_back").GetComponent<Button>();
            butong_back.onClick.AddListener(OnClickBack);
            
            // Reset here and in OnClickBack; AfterShow reads it to choose which list to load.
            Client.Utils.IsMyOther = false;
        }

        /// <summary>
        /// 窗口显示后
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            if (!Client.Utils.IsMyOther)
            {
                RequestMyThinks(null);
            }
        }

        void OnClickBack()
        {
            Client.Utils.IsMyOther = false;
            ToBack();
        }

        //request data
        public void RequestMyThinks(string json)
        {
            // The json argument is not read, so AfterShow passes null. Rows already under the
            // template's parent stay, so each call adds a full set of new cards.
            mymind_scrollview.gameObject.SetActive(true);
            var ideaList = GameDataManager.Instance.GetReadMyIdeaThoughList();
            LogUtils.Log("想法数据使劲地额has：" + ideaList.Count);
            // The empty-list placeholder is looked up once and reused.
            if (nothing == null)
            {
                nothing = transform.Find("nothing");
            }
            if (ideaList.Count == 0)
            {//没有数据
                nothing.gameObject.SetActive(true);
            }
            else
            {//有数据
                nothing.gameObject.SetActive(false);
            }

            // The variables below are declared inside the loop, so each card's closures capture
            // that entry's values rather than the last one's; they also shadow the fields of the
            // same names.
            foreach (var mydata in ideaList)
            {
                string ID = mydata.Id.ToString();
                string ShuId = mydata.ShuId.ToString();
                Transform transitem = TSingleton<RPrefab>.Singleton.Instantiate(template_mymind.gameObject, template_mymind.parent, "").transform;
                transitem.gameObject.SetActive(true);
                Button bookbg = CanvasManager.FindGameObj<Button>(transitem, "bookbg");
                bookbg.onClick.AddListener(()=> { OnClickGODiscuss(ShuId); });
                RawImage bookCover = CanvasManager.FindGameObj<RawImage>(transitem, "bookCover");

                // A missing cover path becomes an empty string before loading; the head image
                // below is handled the same way.
                string FengMianImg = mydata.FengMianImg ?? "";
                ResManager.Instance.LoadPicture(FengMianImg, (str, texture) => { bookCover.texture = texture; }, null);

                RawImage headimg = CanvasManager.FindGameObj<RawImage>(transitem, "headimg");
                string TouXiangImg = mydata.TouXiangImg;
                ResManager.Instance.LoadPicture(TouXiangImg ?? "", (str, texture) => headimg.texture = texture, null);

                Text text_name = CanvasManager.FindGameObj<Text>(transitem, "text_name");
                string studentName = mydata.XueShengName.ToString();
                text_name.text = studentName;

                Text text_content = CanvasManager.FindGameObj<Text>(transitem, "text_content");
                // The idea text arrives Base64-encoded and is decoded before display and before
                // being handed on.
                string content = CanvasManager.FromBase64String(mydata.NeiRong.ToString());
                text_content.text = content;

                Text text_bookname = CanvasManager.FindGameObj<Text>(transitem, "text_bookname");
                string bookname = mydata.Name.ToString();
                text_bookname.text = bookname;

                Text text_author = CanvasManager.FindGameObj<Text>(transitem, "text_author");
                text_author.text = mydata.ZuoZheName ?? "";

                Text text_time = CanvasManager.FindGameObj<Text>(transitem, "text_time");
                string time = mydata.Time.ToString();
                text_time.text = time;

                Button btn_zan = CanvasManager.FindGameObj<Button>(transitem, "btn_zan");
                string zanCount = mydata.Zan.ToString();

                Transform Discuss = CanvasManager.FindGameObj<Transform>(transitem, "img_discuss");
                Text text_discuss = CanvasManager.FindGameObj<Text>(Discuss, "text");
                string pingluncount = mydata.PingLun.ToString();
                text_discuss.text = pingluncount;
                // Only the string 0 means not yet liked; any other value, null included, counts as
                // liked.
                bool YiZan = mydata.YiZan == "0" ? false : true;

                Button bg = CanvasManager.FindGameObj<Button>(transitem, "bg");
                // The card passes its values in OnClickMessage's order: ID, cover, student name,
                // head image, book name, content, time, likes, liked, book ID, comments.
                bg.onClick.AddListener(() => { OnClickMessage(ID, FengMianImg, studentName, TouXiangImg ?? "", bookname, content, time, zanCount, YiZan, ShuId, pingluncount); });
            }
        }
        //other
        public void OnClickOthreStudent(string json)
        {
            // The scroll view and template are looked up again and hidden, so an empty reply
            // returns with the list hidden and the placeholder untouched.
            mymind_scrollview = CanvasManager.FindGameObj<Transform>(transform, "mymind_scrollview");
            mymind_scrollview.gameObject.SetActive(false);
            template_mymind = CanvasManager.FindGameObj<Transform>(mymind_scrollview, "mymessage");
            template_mymind.gameObject.SetActive(false);
            LogUtils.Log("OnClickOthreStudent:json="+json);
            // The reply must be an object with a data array; each element is one idea.
            JArray data = (JsonConvert.DeserializeObject(json) as JObject)["data"] as JArray;
            if (data.Count == 0)
            {
                return;
            }
            mymind_scrollview.gameObject.SetActive(true);

            foreach (var item in data)
            {
                string ID = item["Id"].ToString();
                string ShuId = item["ShuId"].ToString();
                // As in RequestMyThinks, new cards are added next to any already shown.
                Transform transitem = TSingleton<RPrefab>.Singleton.Instantiate(template_mymind.gameObject, template_mymind.parent.transform, "").transform;
                transitem.gameObject.SetActive(true);
                
                Button bg = CanvasManager.FindGameObj<Button>(transitem, "bg");

                Button bookbg = CanvasManager.FindGameObj<Button>(transitem, "bookbg");
                bookbg.onClick.AddListener(() => { OnClickGODiscuss(ShuId); });
                RawImage bookCover = CanvasManager.FindGameObj<RawImage>(transitem, "bookCover");

                // string.Format turns a missing or null token into an empty string, whereas
                // ToString on a missing key throws; only the cover, head image and author are read
                // this way.
                string FengMianImg = string.Format("{0}",item["FengMianImg"]);
                ResManager.Instance.LoadPicture(FengMianImg, (str, texture) => { bookCover.texture = texture; }, null);

                RawImage headimg = CanvasManager.FindGameObj<RawImage>(transitem, "headimg");
                string TouXiangImg = string.Format("{0}",item["TouXiangImg"]);
                ResManager.Instance.LoadPicture(TouXiangImg, (str, texture) => headimg.texture = texture, null);

                Text text_name = CanvasManager.FindGameObj<Text>(transitem, "text_name");
                string studentName = item["XueShengName"].ToString();
                text_name.text = studentName;

                Text text_content = CanvasManager.FindGameObj<Text>(transitem, "text_content");
                string content = CanvasManager.FromBase64String(item["NeiRong"].ToString());
                text_content.text = content;

                Text text_bookname = CanvasManager.FindGameObj<Text>(transitem, "text_bookname");
                string bookname = item["Name"].ToString();
                text_bookname.text = bookname;

                Text text_author = CanvasManager.FindGameObj<Text>(transitem, "text_author");
                text_author.text = string.Format("{0}",item["ZuoZheName"]);

                Text text_time = CanvasManager.FindGameObj<Text>(transitem, "text_time");
                string time = item["Time"].ToString();
                text_time.text = time;

                Button btn_zan = CanvasManager.FindGameObj<Button>(transitem, "btn_zan");
                string zanCount = item["Zan"].ToString();

                Transform Discuss = CanvasManager.FindGameObj<Transform>(transitem, "img_discuss");
                Text text_discuss = CanvasManager.FindGameObj<Text>(Discuss, "text");
                string pingluncount = item["PingLun"].ToString();
                text_discuss.text = pingluncount;

                // Here the liked state is read as a JSON boolean, unlike the string test in
                // RequestMyThinks.
                bool YiZan = (bool)item["YiZan"];

                bg.onClick.AddListener(() =>
                {
                    OnClickMessage(ID, FengMianImg, studentName, TouXiangImg, bookname, content, time, zanCount, YiZan, ShuId, pingluncount);
                });
            }
        }

        private void OnClickGODiscuss(string ID)
        {
            // The argument is a book ID: the book card passes ShuId, and that book's detail window
            // is refreshed with it.
            messageID = ID;
            var windows = TSingleton<UIManager>.Singleton.ShowWindow<UIReadsubBookdetailWindow>(UIWindowType.UI_READ_SUBOOK_DETAIL_WINDOW);
            if (windows != null)
            {
                windows.OnRefresh(messageID);
            }
            LogUtils.Log("进入讨论");
        }

        /// <summary>
        /// 点击进入想法详情界面
        /// </summary>
        /// <param name="ID">想法的ID</param>
        /// <param name="FengMianImgIndexType"></param>
        /// <param name="booknameType">书名</param>
        /// <param name="contentType">想法内容</param>
        /// <param name="timeType">时间</param>
        /// <param name="zanCountType">点赞数</param>
        /// <param name="YiZanType">是否已赞</param>
        /// <param name="ShuIdType">想法所在书的ID</param>
        /// <param name="pingluncountType">评论人数</param>
        /// <param name="studentNameType">学生名称</param>
        /// <param name="HeadMaskType">学生头像</param>
        public void OnClickMessage(string IDIndex, string FengMianImgIndexType, string studentNameType, string HeadMaskType, string booknameType, string contentType, string timeType, string zanCountType, bool YiZanType, string ShuIdType, string pingluncountType)
        {
            // The values are kept in fields before the detail window opens; the window is
            // refreshed only if ShowWindow returned it.
            ID = IDIndex;
            FengMianImgIndex = FengMianImgIndexType;
            studentName = studentNameType;
            HeadMask = HeadMaskType;
            bookname = booknameType;
            content = contentType;
            time = timeType;
            zanCount = zanCountType;
            YiZan = YiZanType;
            ShuId = ShuIdType;
            pingluncount = pingluncountType;
            Debug.LogError("OnClickMessage:ID=" + ID);

            var windows = TSingleton<UIManager>.Singleton.ShowWindow<UIReadsubViewliuyanWindow>(UIWindowType.UI_READ_SUBVIEW_LIUYAN_WINDOW);
            if (windows != null)
            {
                // An empty string fills the detail window's ninth argument, between the like count
                // and the liked flag.
                windows.OnRefresh(ID, FengMianImgIndex, studentName, HeadMask, bookname, content, time, zanCount, "", YiZan, ShuId, pingluncount);
            }
        }

    }
}
