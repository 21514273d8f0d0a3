/*
 * Share page. InitUI wires the back and WeChat friends buttons and, while HotFixGlobal.IsIOSReview
 * is set, hides the BtnEvent group. LoadCallShare copies the JiFen value from a share reply into
 * the student's cached score. ShareImageToWeChatComent waits briefly, then hands the student's
 * name, head image, LaXinBianMa and check-in count to the WeChatShare component.
 */
using System.Collections;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ReadBook
{
    public class UIShareWindow : WWindow
    {
        public const string PrefabName = "Canvas_SharingHomePage";
        private Transform BtnEvent;
        private Transform MoveEvent;
        protected override void InitUI()
        {
            base.InitUI();
            Button back = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            back.onClick.AddListener(OnReturn);
            BtnEvent = CanvasManager.FindGameObj<Transform>(transform, "BtnEvent");

            Button WechatCicleFriends = CanvasManager.FindGameObj<Button>(transform, "WechatCicleFriends");

            Button WechatFriends = CanvasManager.FindGameObj<Button>(transform, "WechatFriends");
            WechatFriends.onClick.AddListener(OnClickWeChatFriends);
            MoveEvent = CanvasManager.FindGameObj<Transform>(transform, "MoveEvent");
            if (HotFixGlobal.IsIOSReview)
            {
                // BtnEvent is checked for null before it is hidden, so a prefab without it still
                // opens.
                if (BtnEvent!=null)
                    BtnEvent.gameObject.SetActive(false);
            }

        }
        #region 分享底部四个按钮

        private void OnClickWeChatFriends()
        {
        }
        //分享成功回调
        private void LoadCallShare(string data)
        {
            // A null reply leaves the score unchanged; otherwise data[0].JiFen replaces
            // StudentScore as text.
            if (data != null)
            {
                JObject jsondata = JsonConvert.DeserializeObject(data) as JObject;
                LogUtils.Log("分享返回数据：" + data);
                GameDataManager.Instance.GetDefsData().StudentScore = jsondata["data"][0]["JiFen"].ToString();
            }
        }
        #endregion
        private void OnReturn()//返回上一界面
        {

            ToBack();

        }
        IEnumerator ShareImageToWeChatComent(int ShareIndex)
        {
            DefsData data = GameDataManager.Instance.GetDefsData();
            LogUtils.Log("拉新编码：" + data.LaXinBianMa);
            yield return new WaitForSeconds(0.1f); ;
            // The WeChatComponent object is found by name in the scene on every call, so it must
            // exist and carry a WeChatShare component.
            GameObject.Find("WeChatComponent").GetComponent<WeChatShare>().ShareWebPageToWeChatComent(ShareIndex, data.StudentName, data.StudentHeadImg, data.LaXinBianMa, true, data.qiandao.QianDaoShu);
        }
    }
}
