/*
 * Shows a shared-reading group's detail page: the book's cover, name, introduction and author,
 * then one message row per posted thought, each with like, delete and comment-count controls.
 * OnRefresh stores the group ID in IDType, looks up the view parts and calls ReadJson. ReadJson
 * rebuilds the rows from the group cached in GameDataManager. ReadJson reads IDType and the fields
 * that OnRefresh sets, so OnRefresh must run first. Posting and deleting call the server and, on
 * success, change the cached data and call ReadJson again. Leaving sends a request for the
 * student's own thoughts before going back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ReadBook
{
    public class UIReadsubBookdetailWindow : WWindow
    {

        public const string PrefabName = "Canvas_Readsub_Bookdetail";

        private Text text_title;
        private Transform bookDetailWithImage;
        private Transform video;
        private Transform message_template;
        private ScrollRect rectscroll;
        private string IDType;
        private InputField inputfield;
        private Transform Content;
        /// <summary>
        /// Holds the ID of the thought whose delete request is pending, and DeleteDefesh matches
        /// the cached list against it. A second delete sent before the first reply replaces it.
        /// </summary>
        string NeirongIdIndex = null;
        protected override void InitUI()
        {
            base.InitUI();
            Button btn_back = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            CanvasManager.FindGameObj<Button>(transform, "btn_send").onClick.AddListener(OnClickSend);
            btn_back.onClick.AddListener(OnReturn);
            inputfield = CanvasManager.FindGameObj<InputField>(transform, "inputfield");
        }
        void OnReturn()
        {
            GongduReFresh();
            ToBack();
        }

        public void OnRefresh(string ID)
        {
            LogUtils.Log("ID" + ID);
            LogUtils.Log("学生ID" + GameDataManager.Instance.GetDefsData().StudentID);
            // IDType holds the group ID as text, and every later lookup parses it as an int.
            IDType = ID;
            rectscroll = CanvasManager.FindGameObj<ScrollRect>(transform, "rectscroll");
            Content = CanvasManager.FindGameObj<Transform>(rectscroll.transform, "Content");
            message_template = CanvasManager.FindGameObj<Transform>(transform, "message_template");
            message_template.gameObject.SetActive(false);
            video = CanvasManager.FindGameObj<Transform>(transform, "video");
            video.gameObject.SetActive(false);
            // Clears any draft left from a group viewed earlier.
            CanvasManager.FindGameObj<InputField>(transform, "inputfield").text = "";
            bookDetailWithImage = CanvasManager.FindGameObj<Transform>(transform, "bookDetailWithImage");
            bookDetailWithImage.gameObject.SetActive(false);
            //读取共读信息
            ReadJson(null);

        }
        public void ReadJson(string json)
        {
            //清除之前子节点
            for (int i = 1; i < Content.childCount; i++)
            {
                GameObject.Destroy(Content.GetChild(i).gameObject);
            }
            // The title, cover URL, name and introduction come from the cached group. The cover
            // loads asynchronously and fills bookCover when its texture arrives.
            CommonDegreeGroup ReadCommonDegreeGroup = GameDataManager.Instance.GetReadCommonDegreeGroup(int.Parse(IDType));
            string title = ReadCommonDegreeGroup.GongDuName.ToString();
            text_title = CanvasManager.FindGameObj<Text>(transform, "text_titleLogo");
            text_title.text = "《" + title + "》共读会";

            string MyInfoPicture = ReadCommonDegreeGroup.FengMianImg.ToString();
            bookDetailWithImage.gameObject.SetActive(true);
            video.gameObject.SetActive(false);
            RawImage bookCover = CanvasManager.FindGameObj<RawImage>(bookDetailWithImage, "bookCover");
            ResManager.Instance.LoadPicture(Utils.GetImageURL(MyInfoPicture),
             (string str, Texture2D texture) =>
             {
                 bookCover.texture = texture;

             }, null);

            CanvasManager.FindGameObj<Text>(bookDetailWithImage, "text_lesson").text = ReadCommonDegreeGroup.GongDuName.ToString();
            CanvasManager.FindGameObj<Text>(bookDetailWithImage, "text_content").text = ReadCommonDegreeGroup.JieShao.ToString();

            // A null author shows as an empty string.
            CanvasManager.FindGameObj<Text>(bookDetailWithImage, "text_author").text = ReadCommonDegreeGroup.ZuoZheName ?? "";




            foreach (XiangFaData d in ReadCommonDegreeGroup.xiangfalist)
            {
                // Each row is a copy of the hidden template, placed under the template's parent
                // and made active.
                Transform newData = TSingleton<RPrefab>.Singleton.Instantiate(message_template.gameObject, message_template.parent, "").transform;
                newData.gameObject.SetActive(true);
                var username = d.XueShengName.ToString();
                var NeiRongId = d.NeiRongId.ToString();
                CanvasManager.FindGameObj<Text>(newData, "text_name").text = username;
                //转换位文字
                var text = CanvasManager.FromBase64String(d.NeiRong.ToString());
                CanvasManager.FindGameObj<Text>(newData, "text_content").text = text;
                var date = d.Time.ToString();
                CanvasManager.FindGameObj<Text>(newData, "text_time").text = date;
                // A YiDanZan of "1" marks a thought this student has already liked. isZan and
                // zanCount are captured per row, so each like button keeps its own state across
                // clicks.
                bool isZan = d.YiDanZan.ToString() == "1";
                RawImage headimg = CanvasManager.FindGameObj<RawImage>(newData, "headimgType");
                var MyInfoPicture1 = d.TouXiangImg.ToString();
                ResManager.Instance.LoadPicture(Utils.GetImageURL(d.TouXiangImg),
                 (string str, Texture2D texture) =>
                 {

                     headimg.texture = texture;
                 }, null);

                string StuID = d.StuID.ToString();
                //只有自己的评论可以删除，其他人不可以删除
                Button btn_del = CanvasManager.FindGameObj<Button>(newData, "btn_del");
                // The delete button shows only when the thought's StuID equals the logged-in
                // student's ID.
                btn_del.gameObject.SetActive(StuID == GameDataManager.Instance.GetDefsData().StudentID);
                btn_del.onClick.AddListener(() =>
                {


                    OnClickDelete(NeiRongId);
                });
                var btn_zan = CanvasManager.FindGameObj<Button>(newData, "btn_zan");
                var zanCount = d.Zan.ToString();
                var textZanCount = CanvasManager.FindGameObj<Text>(btn_zan.transform, "text");
                textZanCount.text = zanCount;


                btn_zan.onClick.AddListener(() =>
                {
                    //访问服务器，添加本地一条赞的消息
                    isZan = !isZan;
                    var value = int.Parse(zanCount);
                    if (isZan)
                    {
                        zanCount = (value + 1).ToString();
                    }
                    else
                    {
                        zanCount = (value - 1).ToString();
                    }
                    Client.Utils.SetZanButtonState(btn_zan, isZan, zanCount.ToString());
                    DefsData defsData = GameDataManager.Instance.GetDefsData();
                    ResManager.Instance.SendURLData(
                        URLS.URL_GongDu_30DianZan,
                        string.Format("LunTanId={0}&StudentId={1}&LeiBie={2}", NeiRongId, defsData.StudentID, 1),
                        (string str) =>
                        {

                            if (str != null)
                            {

                                var obj2 = JsonConvert.DeserializeObject(str) as JObject;
                                var ret = obj2["data"][0]["result"];
                                // Only "true" in any letter case counts as success here, covering
                                // how JValue prints a JSON true.
                                if (ret.ToString().ToLower() == "true")
                                {
                                    textZanCount.text = zanCount;
                                    d.Zan = zanCount;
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
                        , true);
                });


                Button btn_liuyan = CanvasManager.FindGameObj<Button>(newData, "btn_liuyan");
                var PingLun = d.PingLun.ToString();
                // Shows the thought's comment count on the comment button.
                CanvasManager.FindGameObj<Text>(btn_liuyan.transform, "text").text = PingLun;
                btn_liuyan.onClick.AddListener(() =>
                {
                });

            }
        }
        /// <summary>
        /// 点赞后处理
        /// </summary>
        public void DianZanCall(string str)
        {
            LogUtils.Log("点赞结果:" + str);
        }

        //点击共读发布
        void OnClickSend()
        {
            // Empty input sends nothing; the text is escaped, so & or = in it stay part of the
            // content.
            string content = inputfield.text;
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            DefsData defsData = GameDataManager.Instance.GetDefsData();
            // The request carries the group ID, the student ID, the escaped content and an empty
            // UploadFile field.
            ResManager.Instance.SendURLData(URLS.URL_GongDu_26FaBuXiangFa,
                "CommonReadId=" + IDType + "&StudentId=" + defsData.StudentID + "&Content=" + Uri.EscapeDataString(content) + "&UploadFile=", SendCallContent, true);
        }
        //留言发送后回调
        void SendCallContent(string str)
        {
            LogUtils.Log("想法数据：" + str);
            if (str != null)
            {


                JObject jsonObj = JsonConvert.DeserializeObject(str) as JObject;
                var ret = jsonObj["data"][0]["result"];
                if ((bool)ret)

                {
                    // A successful reply also carries StudyTogether and TogetherGroup arrays,
                    // which replace the cached partner and group data. Clearing the input and
                    // calling ReadJson then redraws the page from that refreshed cache.
                    GameDataManager.Instance.ReadPartnerData(jsonObj["data"][0]["StudyTogether"] as JArray);
                    GameDataManager.Instance.ReadGroupData(jsonObj["data"][0]["TogetherGroup"] as JArray);
                    inputfield.text = null;
                    ReadJson(null);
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
        void ReadJsonMyThought(string str)
        {
            
            
        }
        //刷新下我的信息
        public void GongduReFresh()
        {
            DefsData defsData = GameDataManager.Instance.GetDefsData();
            // Called from OnReturn before ToBack. The request carries only the student ID.
            ResManager.Instance.SendURLData(URLS.URL_GongDu_19MyMinds_MyXiangFa,
                "StudentId=" + defsData.StudentID, ReadJsonMyThought, true);
        }
        /// <summary>
        /// 删除自己的留言
        /// </summary>
        void OnClickDelete(string NeiRongId)
        {
            NeirongIdIndex = NeiRongId;
            DefsData defsData = GameDataManager.Instance.GetDefsData();
            ResManager.Instance.SendURLData(URLS.URL_GongDu_20DeleteMyThink_XiangFaDel,
                "StudentId=" + defsData.StudentID + "&XiangFaId=" + NeiRongId, DeleteDefesh, true);
        }

        void DeleteDefesh(string json)
        {
            if (json != null)
            {

                JObject message = JsonConvert.DeserializeObject(json) as JObject;
                
                LogUtils.Log(message["data"][0]["result"]);
                //获得匹配
                if (message["data"][0]["result"].ToString().ToLower() == "true")
                {
                    
                    // The cached group's list is edited in place, so ReadJson reads the same list
                    // and no longer draws the removed thought.
                    List<XiangFaData> EditXiangFaList = GameDataManager.Instance.GetReadCommonDegreeGroup(int.Parse(IDType)).xiangfalist;
                    for (int i = 0; i < EditXiangFaList.Count; i++)
                    {
                        if (EditXiangFaList[i].NeiRongId == NeirongIdIndex)
                        {
                            EditXiangFaList.Remove(EditXiangFaList[i]);
                        }
                    }
                    ReadJson(null);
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
        //从属关系

        void SubordinateMessage()
        {
        }
    }
}
