/*
 * Shows a lesson chat room window. InitUI looks up the scroll view, content layout, template rows
 * and buttons once, and hides the templates so that only copies would be shown. OnRefresh makes
 * the window active and fills in the question text and a title built from the book name. The back
 * button leaves through ToBack.
 */
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ReadBook
{
    /// <summary>
    /// 课程聊天室界面
    /// </summary>
    public class UILessonChatRoomWindow : WWindow
    {

        public const string PrefabName = "Canvas_Lesson_ChatRoom";
        Transform template;
        Transform panel_times;
        Transform top;
        ScrollRect scrollview;
        VerticalLayoutGroup content;
        Button btn_voice;
        private const int maxLength = 2;

        // 声音
        Transform sounds;

        // 左边
        Transform discuss_left;
        // 右边
        Transform discuss_right;
        protected override void InitUI()
        {
            base.InitUI();
            // Every lookup depends on child names in the prefab named by PrefabName. content is
            // searched under the scroll view, not under the whole window.
            scrollview = CanvasManager.FindGameObj<ScrollRect>(transform, "scrollview");
            btn_voice = CanvasManager.FindGameObj<Button>(transform, "btn_voice");
            btn_voice.onClick.AddListener(StartRecord);
            content = CanvasManager.FindGameObj<VerticalLayoutGroup>(scrollview.transform, "content");
            template = CanvasManager.FindGameObj<Transform>(transform, "template");
            template.gameObject.SetActive(false);
            panel_times = CanvasManager.FindGameObj<Transform>(transform, "panel_times");
            panel_times.gameObject.SetActive(false);
            discuss_left = CanvasManager.FindGameObj<Transform>(transform, "left");
            discuss_left.gameObject.SetActive(false);
            discuss_right = CanvasManager.FindGameObj<Transform>(transform, "right");
            // sounds sits under the right-side bubble, so it is looked up there and hidden both on
            // its own and through its hidden parent.
            sounds = CanvasManager.FindGameObj<Transform>(discuss_right, "sounds");
            sounds.gameObject.SetActive(false);
            discuss_right.gameObject.SetActive(false);
            Button btn_back = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            btn_back.onClick.AddListener(OnReturn);

        }
        //开始录制语音
        void StartRecord()
        {
        }
        public void OnRefresh(string planID, JArray discusses, string bookName)
        {
            // Activating the window here lets a caller show it just by calling OnRefresh. The
            // question text comes from URLS.QuestionID, not from the arguments.
            gameObject.SetActive(true);
            //测试问题
            CanvasManager.FindGameObj<Text>(CanvasManager.FindGameObj<Transform>(transform, "leftQuestion"), "content").text = URLS.QuestionID;
            //标题引用书的名字
            top = CanvasManager.FindGameObj<Transform>(transform, "top");
            // The title is bookName followed by a fixed suffix. A null bookName gives only the
            // suffix, because string concatenation treats null as empty.
            CanvasManager.FindGameObj<Text>(top, "text_title").text = bookName + "共读会";
        }

        void OnReturn()
        {
            ToBack();
        }
    }
}
