/*
 * Shows one reader post with its comment thread and lets the student add, delete and like
 * comments. OnRefresh must run first. It stores the post id and book id, finds the header views
 * and the Content container, loads the cover and avatar, and fills the texts. It then requests the
 * comment list, which ReadLiuYanJson rebuilds as clones of a hidden template row. Sending or
 * deleting a comment calls the server; on success it adjusts the comment count cached in
 * GameDataManager for the matching post and requests the list again. Likes toggle a per-row
 * counter and report it to the server. Going back asks the book detail window to reload before
 * this window closes.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using SolreLor;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Client;

namespace ReadBook
{
    public class UIReadsubViewliuyanWindow : WWindow
    {
        public const string PrefabName = "Canvas_Readsub_viewliuyan";
        /// <summary>
        /// The header views are assigned in OnRefresh, not InitUI, so they stay null until the
        /// first refresh.
        /// </summary>
        private RawImage bookCover;
        private RawImage headimg;
        private Text text_name;
        private Text text_content;
        private Text text_bookname;
        private Text text_author;
        private Text text_time;
        private Text text_pinglun;
        private ScrollRect rectscroll;
        private Transform Content;
        private Button btn_send;
        /// <summary>
        /// Id of the post being shown. It is sent as PingLunID or LunTanId and matched against
        /// NeiRongId in the cached data.
        /// </summary>
        private string curNeiRongID;
        /// <summary>
        /// Book id kept as text. It is parsed with int.Parse to find the cached comment group, so
        /// it must hold digits.
        /// </summary>
        private string curBookID;
        private Transform message_template;
        private InputField inputfield;
        protected override void InitUI()
        {
            base.InitUI();
            Button btn_bookbg = CanvasManager.FindGameObj<Button>(transform, "bookbg");
            inputfield = CanvasManager.FindGameObj<InputField>(transform, "inputfield");
            btn_send = CanvasManager.FindGameObj<Button>(transform, "btn_send");
            btn_send.onClick.AddListener(OnClickSend);
            Button btn_back = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            message_template = CanvasManager.FindGameObj<Transform>(transform, "message_template");
            // The template stays hidden; each row is a clone of it, made active under the same
            // parent.
            message_template.gameObject.SetActive(false);
            
            btn_back.onClick.AddListener(OnReturn);
        }
        /// <summary>
        /// Sends the typed text as a reply to curNeiRongID; SendCall handles the server's answer.
        /// </summary>
        private void OnClickSend()
        {
            var text = inputfield.text;
            // Empty input sends nothing and shows no message.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var defsdata = GameDataManager.Instance.GetDefsData();
            // PlId is always 0 and LeiBie 1 here; the text is escaped before it goes into the
            // query string.
            ResManager.Instance.SendURLData(URLS.URL_GongDu_27PingLunHuiFu, string.Format("PingLunID={0}&PlId={1}&StudentId={2}&Content={3}&LeiBie=1",curNeiRongID,0,defsdata.StudentID, System.Uri.EscapeDataString(text)), SendCall);
           
        }

        public void SendCall(string str)//发送留言后回调
        {
            LogUtils.Log("发送返回:" + str);
            // A null reply is treated as a failed send and shows the failure toast.
            if (str != null)
            {
                    var cdg = Newtonsoft.Json.JsonConvert.DeserializeObject(str) as JObject;
                    // Reads data[0].result as a JSON boolean.
                    var result = (bool)cdg["data"][0]["result"];
                    if (result)//如果留言成功，刷新数据
                    {
                        LogUtils.Log("curNeiRongID=" + curNeiRongID + ",text=" + inputfield.text);
                        // Raises the cached comment count of the post's entry by one, so a PingLun
                        // of "3" becomes "4".
                        var PingLunGroup = GameDataManager.Instance.GetReadCommonDegreeGroup(int.Parse(curBookID));
                        for (var m = 0; m < PingLunGroup.xiangfalist.Count; m++)
                        {
                            if (PingLunGroup.xiangfalist[m].NeiRongId == curNeiRongID)
                            {
                                PingLunGroup.xiangfalist[m].PingLun =
                                    (int.Parse(PingLunGroup.xiangfalist[m].PingLun) + 1).ToString();
                                LogUtils.Log("评论数量未："+PingLunGroup.xiangfalist[m].PingLun);
                            }
                        }
                        // The list is fetched again instead of adding the new comment locally. The
                        // input is cleared only after a successful send, so a failed send keeps
                        // the text.
                        ResManager.Instance.SendURLData(URLS.URL_GongDu_28ViewMyThink_MyPingLun, "LunTanId=" + curNeiRongID, ReadLiuYanJson);
                        inputfield.text = null;
                }
                   else
                    {
                        Toast.Show("留言失败");
                    }
            }
            else
            {
                Toast.Show("留言失败");
            }
        }
        private void ReadLiuYanJson(string js)
        {
            // The loop starts at 1, so the first child of Content stays. Destroy takes effect at
            // the end of the frame, so childCount does not shrink while the loop runs.
            for (var k = 1; k < Content.childCount; k++)
            {
                GameObject.Destroy(Content.GetChild(k).gameObject);
            }
            var cdg = Newtonsoft.Json.JsonConvert.DeserializeObject(js) as JObject;
            // Each entry of data[0].PlList becomes one row, filled from its PlStuIcon, PlStuName,
            // PlNeiRong, PlTime, PlZan, PlStuId and PlId fields.
            foreach (var m in cdg["data"][0]["PlList"])
            {
                Transform ChildContent = TSingleton<RPrefab>.Singleton.Instantiate(message_template.gameObject, message_template.parent).transform;
                ChildContent.gameObject.SetActive(true);
                RawImage headimg = CanvasManager.FindGameObj<RawImage>(ChildContent, "headimgType");
                // The avatar loads asynchronously, and the closure holds this row's own RawImage,
                // so a late reply lands on the right row.
                ResManager.Instance.LoadPicture(m["PlStuIcon"].ToString(), (str, texture) => 
                {
                    headimg.texture = texture;
                }, null);
                var plStuId = m["PlStuId"].ToString();
                var PlId = m["PlId"].ToString();
                var plstuname = m["PlStuName"].ToString();
                Text text_name = CanvasManager.FindGameObj<Text>(ChildContent, "text_name");
                text_name.text = plstuname;
                Text text_content = CanvasManager.FindGameObj<Text>(ChildContent, "text_content");
                text_content.text = m["PlNeiRong"].ToString();
                Text text_time = CanvasManager.FindGameObj<Text>(ChildContent, "text_time");
                text_time.text = m["PlTime"].ToString();

                Button btn_zan = CanvasManager.FindGameObj<Button>(ChildContent, "btn_zan");
                Text text_zan = CanvasManager.FindGameObj<Text>(btn_zan.transform, "text");
                text_zan.text = m["PlZan"].ToString();

                Button btn_liuyan = CanvasManager.FindGameObj<Button>(ChildContent, "btn_liuyan");
                // The reply button is hidden on every comment row.
                btn_liuyan.gameObject.SetActive(false);
                Button btn_del = CanvasManager.FindGameObj<Button>(ChildContent, "btn_del");
                // Delete is shown only on comments whose PlStuId equals the current student's id.
                // The listener captures this row's PlId.
                btn_del.gameObject.SetActive(plStuId == GameDataManager.Instance.GetDefsData().StudentID);
                btn_del.onClick.AddListener(() =>
                 {
                     OnClickDelete(PlId);
                 });

                btn_zan.onClick.AddListener(OnClickFabulous);
                // curIsZan and iCurZanCount live in this row's closure, and the liked state starts
                // as false on every rebuild. Example: with PlZan "5", the first click shows 6
                // liked and a second click shows 5 unliked.
                bool curIsZan = false;
                int iCurZanCount = int.Parse(m["PlZan"].ToString());
                btn_zan.onClick.AddListener(() =>
                {
                    curIsZan = !curIsZan;
                    if (curIsZan)
                        iCurZanCount++;
                    else
                        --iCurZanCount;
                    // The button shows the new state at once, before the server answers. On
                    // success the reply only rewrites the count text; on failure the toggled state
                    // is left as it is.
                    Client.Utils.SetZanButtonState(btn_zan, curIsZan, iCurZanCount.ToString());
                    // PlId must hold digits for int.Parse. This request carries LeiBie 2, while
                    // send and delete use 1.
                    ResManager.Instance.SendURLData(URLS.URL_GongDu_30DianZan, string.Format("LunTanId={0}&StudentId={1}&LeiBie={2}", int.Parse(PlId), GameDataManager.Instance.GetDefsData().StudentID,2), (str) =>
                    {
                        LogUtils.Log(str);
                        if (str != null)
                        {
                            var zanData = Newtonsoft.Json.JsonConvert.DeserializeObject(str) as JObject;
                            var result = zanData["data"][0]["result"].ToString();
                            // Success means the text of data[0].result equals "true" exactly.
                            if (result == "true")
                            {
                                CanvasManager.FindGameObj<Text>(btn_zan.transform, "text").text = iCurZanCount.ToString();
                            }
                            else
                            {
                                Toast.Show("点赞失败");
                            }
                        }
                        else
                        {
                            Toast.Show("点赞失败");
                        }
                    });
                    
                });
            }
        }
        private void OnReturn()
        {
            // The detail window is told to reload only if CanvasManager finds it; this window
            // closes either way.
            var page = CanvasManager.Instance.FindChild(UIReadsubBookdetailWindow.PrefabName);
            if(page!=null)
                page.GetComponent<UIReadsubBookdetailWindow>().ReadJson(null);
            ToBack();
        }
        /// <summary>
        /// The text parameters are shown as given. id and bookID become the current post and book
        /// for later send, delete and like calls.
        /// </summary>
        public void OnRefresh(string id,string coverimg, string studentname, string urlheadimg, string bookname, string content, string time,
            string zanCount,string author,bool bZan,string bookID,string pingluncount)//刷新数据
        {
            LogUtils.Log("Hot_Canvas_Readsub_viewliuyan:ID=" + id);
            curNeiRongID = id;
            curBookID = bookID;
            bookCover = CanvasManager.FindGameObj<RawImage>(transform, "bookCover");
            headimg = CanvasManager.FindGameObj<RawImage>(transform, "headimg");
            text_name = CanvasManager.FindGameObj<Text>(transform, "text_name");
            text_content = CanvasManager.FindGameObj<Text>(transform, "text_content");
            text_bookname = CanvasManager.FindGameObj<Text>(transform, "text_bookname");
            text_author = CanvasManager.FindGameObj<Text>(transform, "text_author");
            text_time = CanvasManager.FindGameObj<Text>(transform, "text_time");
            Transform img_discuss = CanvasManager.FindGameObj<Transform>(transform, "img_discuss");
            text_pinglun = CanvasManager.FindGameObj<Text>(img_discuss, "text");
            rectscroll = CanvasManager.FindGameObj<ScrollRect>(transform, "rectscroll");
            // Content is the list container that ReadLiuYanJson clears, so it must be set before
            // any list reply arrives.
            Content = CanvasManager.FindGameObj<Transform>(rectscroll.transform, "Content");

            ResManager.Instance.LoadPicture(coverimg, (str, texture) =>
            {
                bookCover.texture = texture;
            });
            ResManager.Instance.LoadPicture(urlheadimg, (str, texture) =>
            {
                headimg.texture = texture;
            });
            text_name.text = studentname;
            text_content.text = content;
            text_bookname.text = bookname;
            text_author.text = author;
            text_time.text =  time;
            text_pinglun.text = pingluncount;

            // Every refresh fetches the comment list for this post again.
            ResManager.Instance.SendURLData(URLS.URL_GongDu_28ViewMyThink_MyPingLun, "LunTanId=" + id, ReadLiuYanJson);

            
        }


        /// <summary>
        /// 删除子物体
        /// </summary>
        private void DeleteItem()
        {
            // Active children are collected first and destroyed afterwards. The inactive template
            // is therefore kept, and the walk over the children is not disturbed.
            List<GameObject> needDestoryList = new List<GameObject>();
            for (int i = 0; i < message_template.parent.childCount; i++)
            {
                Transform g = message_template.parent.GetChild(i);
                if (g.gameObject.activeInHierarchy)
                {
                    needDestoryList.Add(g.gameObject);
                }
            }
            LogUtils.Log("DeleteItem:Count=" + needDestoryList.Count);
            for (int i = 0; i < needDestoryList.Count; i++)
            {
                UnityEngine.Object.Destroy(needDestoryList[i]);
            }
        }
        private void OnClickDelete(string PlId)//点击删除评论
        {
            // Deletion is keyed by the comment's PlId, sent as LunTanId together with the current
            // student's id.
            ResManager.Instance.SendURLData(URLS.URL_GongDu_31PingLunDel, "StudentId=" + GameDataManager.Instance.GetDefsData().StudentID + "&LunTanId=" + PlId + "&LeiBie=1", ReaddeleJson);
        }
        /// <summary>
        /// 删除的回调函数
        /// </summary>
        /// <param name="json"></param>
        private void ReaddeleJson(string json)
        {
            LogUtils.Log("删除数据" + json);
            // A null reply, or a result other than "true", shows the failure toast and changes
            // nothing.
            if (json != null)
            {
                var cdg = Newtonsoft.Json.JsonConvert.DeserializeObject(json) as JObject;
                var result = cdg["data"][0]["result"].ToString();
                if(result=="true")
                {
                    // Works on the cached pinglunList of the entry whose NeiRongId matches the
                    // current post.
                    var xiangfalist = GameDataManager.Instance.GetReadCommonDegreeGroup(int.Parse(curBookID)).xiangfalist;
                    for (var k = 0; k < xiangfalist.Count; k++)
                    {
                        if (xiangfalist[k].NeiRongId == curNeiRongID)
                        {
                            var pinglunList = xiangfalist[k].pinglunList;
                            for (var i = 0; i < pinglunList.Count; i++)
                            {
                                pinglunList.Remove(pinglunList[i]);
                            }
                        }
                    }
              
                    // Then lowers that entry's cached count by one, for example from "4" to "3",
                    // and requests the list again.
                    var PingLunGroup = GameDataManager.Instance.GetReadCommonDegreeGroup(int.Parse(curBookID));
                    for (var m = 0; m < PingLunGroup.xiangfalist.Count; m++)
                    {
                        if (PingLunGroup.xiangfalist[m].NeiRongId == curNeiRongID)
                        {
                            PingLunGroup.xiangfalist[m].PingLun =
                                (int.Parse(PingLunGroup.xiangfalist[m].PingLun) - 1).ToString();
                            LogUtils.Log("评论数量删除结果："+PingLunGroup.xiangfalist[m].PingLun);
                        }
                    }
                    
                    ResManager.Instance.SendURLData(URLS.URL_GongDu_28ViewMyThink_MyPingLun, "LunTanId=" + curNeiRongID, ReadLiuYanJson);
                }
                else
                {
                    Toast.Show("删除失败");
                }
            }
            else
            {
                Toast.Show("删除失败");
            }
        }
        private void OnClickFabulous()//点击点赞按钮
        {

        }
        private void SubordinateMessage()//动态留言
        {
         
        }
        private void ReadJsonDataThink()//整理留言数据
        {
            // Builds rows from the cached data for the current post instead of a server reply.
            // Without cached data it logs and leaves the rows as they are.
            var xiangFaData = GameDataManager.Instance.GetXiangFaDataByNeiRongID(curNeiRongID);
            if (xiangFaData == null)
            {
                LogUtils.Log("我的想法数据有问题");
                return;
            }
            DeleteItem();
            foreach (var pl in xiangFaData.pinglunList)
            {
                Transform ChildContent = TSingleton<RPrefab>.Singleton.Instantiate(message_template.gameObject, message_template.parent).transform;
                ChildContent.gameObject.SetActive(true);
                RawImage headimg = CanvasManager.FindGameObj<RawImage>(ChildContent, "headimgType");
                // A null icon is passed to LoadPicture as an empty string.
                ResManager.Instance.LoadPicture(pl.PlStuIcon??"", (str, texture) => {

                    headimg.texture = texture;
                }, null);
                var plStuId = pl.PlStuId.ToString();
                var PlId = pl.PlId.ToString();
                var plstuname = pl.PlStuName.ToString();
                Text text_name = CanvasManager.FindGameObj<Text>(ChildContent, "text_name");
                text_name.text = plstuname;
                Text text_content = CanvasManager.FindGameObj<Text>(ChildContent, "text_content");
                // The cached comment text goes through CanvasManager.FromBase64String before it is
                // shown.
                text_content.text = CanvasManager.FromBase64String(pl.PlNeiRong.ToString());
                Text text_time = CanvasManager.FindGameObj<Text>(ChildContent, "text_time");
                text_time.text = pl.PlTima.ToString();

                Button btn_zan = CanvasManager.FindGameObj<Button>(ChildContent, "btn_zan");
                Text text_zan = CanvasManager.FindGameObj<Text>(btn_zan.transform, "text");
                text_zan.text = pl.PlZan.ToString();

                Button btn_liuyan = CanvasManager.FindGameObj<Button>(ChildContent, "btn_liuyan");
                btn_liuyan.gameObject.SetActive(false);
                Button btn_del = CanvasManager.FindGameObj<Button>(ChildContent, "btn_del");
                btn_del.gameObject.SetActive(plStuId == GameDataManager.Instance.GetDefsData().StudentID);
                btn_del.onClick.AddListener(() => {
                    OnClickDelete(PlId);
                });

                btn_zan.onClick.AddListener(OnClickFabulous);
                bool curIsZan = false;
                int iCurZanCount = int.Parse(pl.PlZan.ToString());
                btn_zan.onClick.AddListener(() =>
                {
                    curIsZan = !curIsZan;
                    if (curIsZan)
                        iCurZanCount++;
                    else
                        --iCurZanCount;
                    Client.Utils.SetZanButtonState(btn_zan, curIsZan, iCurZanCount.ToString());
                    ResManager.Instance.SendURLData(URLS.URL_GongDu_30DianZan, string.Format("LunTanId={0}&StudentId={1}&LeiBie={2}", int.Parse(PlId), GameDataManager.Instance.GetDefsData().StudentID,2), (str) =>
                    {
                        LogUtils.Log(str);
                        if (str != null)
                        {
                            var cdg = Newtonsoft.Json.JsonConvert.DeserializeObject(str) as JObject;
                            var result = cdg["data"][0]["result"].ToString();
                            if (result == "true")
                            {
                                CanvasManager.FindGameObj<Text>(btn_zan.transform, "text").text = iCurZanCount.ToString();
                                // On success the cached PlZan is updated too, so the next rebuild
                                // from the cache starts at the new count.
                                pl.PlZan = iCurZanCount.ToString();
                            }
                            else
                            {
                                Toast.Show("评论失败");
                            }
                        }
                        else
                        {
                            Toast.Show("评论失败");
                        }
                    });
                });
            }
        }
    }
}
