/*
 * Debug settings window for choosing the server environment, clearing saved preferences and
 * switching the video player. AfterShow shows the version and player, then ticks the toggle for
 * Native's current host type. OnOKClick writes the index of the first ticked toggle back as the
 * new host type and closes the window. The toggle array is indexed by casting HostType to int in
 * both directions, so its order must match the HostType numbering.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SolreLor;

namespace ReadBook
{
    public class SwitchServerWindow : WWindow
    {
        private UIButtonExtension mOkBtn;
        private UIButtonExtension mCancelBtn;
        private UIButtonExtension mClearBtn;
        private UIButtonExtension mChangeVideoPlayerBtn;
        /// <summary>
        /// Seven slots filled in InitUI in the order Unknown, Dev, Test, TestStress, Test1, Pre,
        /// Online; slot i stands for (HostType)i.
        /// </summary>
        Toggle[] mToggles = new Toggle[7];
        Text mCurrentVideo;
        Text mVersion;

        protected override void InitUI()
        {
            base.InitUI();
            mOkBtn = transform.Find("Panel/OK").GetComponent<UIButtonExtension>();
            mCancelBtn = transform.Find("Cancel").GetComponent<UIButtonExtension>();
            mClearBtn = transform.Find("Panel/Clear").GetComponent<UIButtonExtension>();
            mChangeVideoPlayerBtn = transform.Find("Panel/ChangeVideo").GetComponent<UIButtonExtension>();
            mCurrentVideo = transform.Find("Panel/CurrentVideo").GetComponent<Text>();
            mVersion = transform.Find("Version").GetComponent<Text>();

            mToggles[0] = transform.Find("ToggleGroup/ToggleUnknown").GetComponent<Toggle>();
            mToggles[1] = transform.Find("ToggleGroup/ToggleDev").GetComponent<Toggle>();
            mToggles[2] = transform.Find("ToggleGroup/ToggleTest").GetComponent<Toggle>();
            mToggles[3] = transform.Find("ToggleGroup/ToggleTestStress").GetComponent<Toggle>();
            mToggles[4] = transform.Find("ToggleGroup/ToggleTest1").GetComponent<Toggle>();
            mToggles[5] = transform.Find("ToggleGroup/TogglePre").GetComponent<Toggle>();
            mToggles[6] = transform.Find("ToggleGroup/ToggleOnline").GetComponent<Toggle>();
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            var type = TSingleton<Native>.Singleton.CurrentHostType;
            mVersion.text = StringUtils.LinkText(GameConfig.Singleton.Version, GameConfig.Singleton.LocalEnvironment);
            mCurrentVideo.text = "播放器:" + TSingleton<VideoPlayerManager>.Singleton.GetDefaultType((MediaPlayerType)SystemPrefs.Current().currentVideoType).ToString();
            // Only types from HostType_Unknown to HostType_Online are accepted, and indexing
            // relies on them mapping to 0 to 6. The version and player texts are set before this
            // check, so they still show when the type is rejected and no toggle gets ticked.
            if (type < HostType.HostType_Unknown || type > HostType.HostType_Online)
            {
                LogUtils.LogError("current project is not support");
                return;
            }
            mToggles[(int)type].isOn = true;
        }
        protected override void AddEvent()
        {
            base.AddEvent();
            UIManager.AddListenerAndVoice(mOkBtn, OnOKClick, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mCancelBtn, ToBack, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mClearBtn, OnClearClick, AUDIO_TYPE.COMMON_CLICK);
            UIManager.AddListenerAndVoice(mChangeVideoPlayerBtn, OnChangeVideoClick, AUDIO_TYPE.COMMON_CLICK);
        }
        private void OnOKClick()
        {
            // The first ticked toggle wins. If none is ticked, the host type stays unchanged and
            // the window still closes.
            for (int i = 0; i < mToggles.Length; i++)
            {
                if (mToggles[i].isOn)
                {
                    TSingleton<Native>.Singleton.CurrentHostType = (HostType)i;
                    break;
                }
            }
            ToBack();
        }

        private void OnClearClick()
        {
            // Deletes every PlayerPrefs key, not only server settings, and Save writes the change
            // out at once.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        private void OnChangeVideoClick()
        {
            MediaPlayerType cur=MediaPlayerType.Default;
            var lastVideoType = (MediaPlayerType)SystemPrefs.Current().currentVideoType;
            // Cycles the stored player type: UnityMP becomes AVProMP, AVProMP becomes UnityMP,
            // UniMP becomes AVProMP, and anything else, such as Default, becomes UnityMP. For
            // example, starting from Default, clicks give UnityMP, then AVProMP, then UnityMP
            // again.
            switch (lastVideoType)
            {
                case MediaPlayerType.UnityMP:
                    cur = MediaPlayerType.AVProMP;
                    break;
                case MediaPlayerType.AVProMP:
                    cur = MediaPlayerType.UnityMP;
                    break;
                case MediaPlayerType.UniMP:
                    cur = MediaPlayerType.AVProMP;
                    break;
                default:
                    cur = MediaPlayerType.UnityMP;
                    break;
            }
            // The choice is saved before the label is refreshed. The label shows what
            // GetDefaultType maps the stored value to, the same way AfterShow does.
            SystemPrefs.Current().currentVideoType= (int)cur;
            SystemPrefs.Current().Save();
            mCurrentVideo.text = "播放器:" + TSingleton<VideoPlayerManager>.Singleton.GetDefaultType((MediaPlayerType)SystemPrefs.Current().currentVideoType).ToString();
        }
    }
}
