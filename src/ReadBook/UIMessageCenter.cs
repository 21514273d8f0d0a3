/*
 * Rebuilds the notice list on every show. It requests the messages, then clears the content and
 * clones a hidden template row for each message held in GameData. Each row opens its message in
 * the notification window.
 */
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 消息中心
    /// Lists the system notices; a tap opens the notice in UIMessageNotification.
    /// </summary>
    public class UIMessageCenter : WWindow
    {
        private Button mBtnBack;
        private Transform mContent;
        private GameObject mTemplate;
        private GameObject mEmpty;

        protected override void InitUI()
        {
            base.InitUI();
            mBtnBack = transform.Find("ui_Center/top/btn_back").GetComponent<Button>();
            mContent = transform.Find("Scroll View/Viewport/Content");
            mTemplate = transform.Find("Scroll View/template").gameObject;
            // The template sits outside Content, so clearing Content never destroys it; its clones
            // are switched on one by one.
            mTemplate.SetActive(false);
            mEmpty = transform.Find("Empty").gameObject;
            mEmpty.GetComponent<Text>().text = "暂无消息";
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnBack.onClick.AddListener(ToBack);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // The list is asked for on every show; a failed request shows what was kept before.
            CommonReqUtil.ReqMessageCenter(SetItem);
        }

        private void SetItem()
        {
            // Every row from the last show is removed before the list is rebuilt, so repeated
            // shows don't stack rows.
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < mContent.childCount; i++)
            {
                list.Add(mContent.GetChild(i).gameObject);
            }
            for (int i = 0; i < list.Count; i++)
            {
                Destroy(list[i]);
            }

            MessageData.ReqSystemNotifyJsonTypes.Data data = GameData.Current().GetMyMessage.data;
            List<MessageData.ReqSystemNotifyJsonTypes.MessageList> messages = data != null ? data.MessageList : null;
            // The empty hint shows for missing data and for a list with no items; an empty list
            // then runs a loop that adds nothing.
            mEmpty.SetActive(messages == null || messages.Count == 0);
            if (messages == null)
            {
                return;
            }
            for (int i = 0; i < messages.Count; i++)
            {
                // Declared inside the loop, so each row's click handler captures its own message
                // and not the last one.
                MessageData.ReqSystemNotifyJsonTypes.MessageList message = messages[i];
                GameObject obj = RPrefab.Singleton.Instantiate(mTemplate, mContent, "Item" + i);
                obj.SetActive(true);
                obj.transform.Find("Title").GetComponent<Text>().text = message.Title;
                // The list shows the time as formatted by UIMessageNotification.TimeLateRoot,
                // while a tap passes the raw AddTime on to the window.
                obj.transform.Find("Time").GetComponent<Text>().text = UIMessageNotification.TimeLateRoot(message.AddTime);
                obj.transform.Find("Content").GetComponent<Text>().text = message.Content;
                obj.GetComponent<UIButtonExtension>().onClick.AddListener(() => OnClickMessage(message));
            }
        }

        private void OnClickMessage(MessageData.ReqSystemNotifyJsonTypes.MessageList message)
        {
            UIManager.Singleton.ShowWindow<UIMessageNotification>(UIWindowType.UI_NOTIFICATION, new NotificationParam()
            {
                TextContent = message.Content,
                Text_Title = message.Title,
                Text_time = message.AddTime,
                PictureURL = message.ImgUrl,
                IntoURL = message.LinkUrl
            });
        }
    }
}
