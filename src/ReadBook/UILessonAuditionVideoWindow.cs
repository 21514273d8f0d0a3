/*
 * Shows a video audition window. InitUI wires the back button and finds the RawImage along with
 * the VideoPlayer on the same object.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ReadBook
{
    public class UILessonAuditionVideoWindow : SolreLor.WWindow
    {
        public const string PrefabName = "Canvas_Lesson_AuditionVideo";

        /// <summary>
        /// 用于显示
        /// </summary>
        Transform OperationPanel;
        RawImage video;
        VideoPlayer videoPlayer;
        protected override void InitUI()
        {
            base.InitUI();
            CanvasManager.FindGameObj<Button>(transform, "btn_back").onClick.AddListener(OnReturn);
            video = CanvasManager.FindGameObj<RawImage>(transform, "video");
            videoPlayer = video.GetComponent<VideoPlayer>();
        }
        /// <summary>
        /// 按返回键返回时
        /// </summary>
        void OnReturn()
        {
            // Pressing back reveals the OperationPanel found under the video object instead of
            // closing the window.
            OperationPanel = CanvasManager.FindGameObj<Transform>(videoPlayer.transform, "OperationPanel");
            OperationPanel.gameObject.SetActive(true);
        }

        internal void OnRefresh(string ShiPin)
        {
           
        }
    }
}
