/*
 * Shows a reward popup with a banana count passed in as the show parameter, replays its Spine
 * animation once from the setup pose, and goes back on its own when a timer counts down. OnShow
 * creates the timer and OnHide destroys it, so each showing owns exactly one timer and no tick
 * reaches a hidden window.
 */
using Spine.Unity;
using UnityEngine.UI;


namespace ReadBook
{
    public class BananaGetWindow : SolreLor.WWindow
    {
        private Text bananaCount;
        private Text nextBtnText;

        private SkeletonGraphic mSpineAnim;

        private TimeLine timeLine;
        protected override void InitUI()
        {
            base.InitUI();
            mClickToBack = true;
            bananaCount = transform.Find("Animation2/banana/count").GetComponent<Text>();
            nextBtnText = transform.Find("Animation2/text").GetComponent<Text>();
            mSpineAnim = transform.Find("Animation2/spine_jinxiangjiao").GetComponent<SkeletonGraphic>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
        }

        private int banana;
        protected override void OnShow()
        {
            base.OnShow();
            // mParam must hold a boxed int; unboxing any other type throws InvalidCastException.
            banana = (int)mParam;
            bananaCount.text = string.Format("x{0}",banana);

            // Destroys a timer left from an earlier show so that repeated shows never stack tick
            // callbacks.
            if (timeLine != null)
            {
                timeLine.Destroy();
                timeLine = null;
            }

            timeLine = TimerManager.Register(10, Update, true);
            timeLine.CallbackInterval = 1;
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            mSpineAnim.Skeleton.SetToSetupPose();
            mSpineAnim.AnimationState.SetAnimation(0, "animation", false);
        }

        protected override void OnHide()
        {
            base.OnHide();
            if (timeLine != null)
            {
                timeLine.Destroy();
                timeLine = null;
            }
        }
        

        /// <summary>
        /// Tick callback for the registered timer, whose parameter is that timer; it does nothing
        /// while the object is inactive and calls ToBack once Countdown reaches zero or below.
        /// </summary>
        public void Update(TimeLine timeLine)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            if (timeLine.Countdown <= 0)
            {
                ToBack();
            }
        }
        

        public override bool OnEscPress()
        {
            return false;
        }
    }
}
