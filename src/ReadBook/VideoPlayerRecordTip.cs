/*
 * A tip over a video with a restart button: restart seeks the player passed to InitShow back to 0
 * and hides the tip. Show schedules a hide after 5 seconds on the tip's own object, and Hide
 * cancels every LeanTween on that object, so a manual hide also drops the pending one. InitShow
 * must run before restart is clicked, since the click uses mPlayer.
 */
using SolreLor;
using UnityEngine.UI;

namespace ReadBook
{
    class VideoPlayerRecordTip : VideoPlayerComp
    {
        UIButtonExtension mBtnReStart;
        Text mTipText;
        protected IMediaPlayer mPlayer;
        protected override void InitUI()
        {
            base.InitUI();

            mBtnReStart = GetComponent<UIButtonExtension>("ReStart");
            mTipText = GetComponent<Text>("Text");

            UIManager.AddListenerAndVoice(mBtnReStart, () =>
            {
                // Seeking to 0 only restarts playback from the beginning; it does not itself
                // resume a paused player.
                mPlayer.seek = 0;
                Hide();
            }, AUDIO_TYPE.COMMON_CLICK);
        }

        public void InitShow(IMediaPlayer player)
        {
            mPlayer = player;
        }

        public override void Show()
        {
            base.Show();

            // The delayed hide is tied to this object so Hide can cancel it with LeanTween.cancel.
            LeanTween.delayedCall(gameObject, 5f, () =>
            {
                Hide();
            });
        }

        public void SetTipText(string text)
        {
            mTipText.text = text;
        }

        public override void Hide()
        {
            // Cancelling first stops the pending auto-hide from firing again after the tip is
            // already hidden.
            LeanTween.cancel(gameObject);

            base.Hide();
        }
    }
}
