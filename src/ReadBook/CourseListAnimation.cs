/*
 * Drives the show and hide of a course list window with a Spine skeleton plus tweens of a
 * background CanvasGroup and a bottom panel. Spine track completions come in through
 * OnAnimationComplete and run mOnFinished, which each path sets before starting a non-looping clip
 * and clears when it runs. Show plays "jin", then on its completion loops "jingzhi" while fading
 * the background in and raising the bottom panel 200 units into place. Hide fades and lowers those
 * first, then plays "chu" and calls finished when that clip completes. With playAnimation off,
 * Show snaps to the final state and Hide only reports false.
 */
using SolreLor;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace ReadBook
{
    public class CourseListAnimation : IAnimationAdapter
    {
        public bool playAnimation { get; set; } = true;
        private RectTransform mCanvasRect { get { return TSingleton<UIManager>.Singleton.canvasRect; } }

        SkeletonGraphic mSpineAnimation;
        private bool mHiding = false;
        /// <summary>
        /// One-shot continuation run on the next Spine Complete event; null means Complete events
        /// are ignored.
        /// </summary>
        private System.Action mOnFinished;

        private RectTransform mBottom;
        private CanvasGroup mBg;

        private Vector3 mBottomPos;

        public void Init(WWindow window)
        {
            mSpineAnimation = window.GetComponent<SkeletonGraphic>("SpineAnimation");
            mBottom = window.GetComponent<RectTransform>("bottom");
            mBg = window.GetComponent<CanvasGroup>("bg");

            // Every track completion of this skeleton is routed to OnAnimationComplete for the
            // life of the window.
            mSpineAnimation.AnimationState.Complete += OnAnimationComplete;

            // Resting position of the bottom panel; both Show and Hide slide it 200 units below
            // this point and back.
            mBottomPos = mBottom.anchoredPosition3D;
        }

        private void ClearTween()
        {
            LeanTween.cancel(mBottom.gameObject);
            LeanTween.cancel(mBg.gameObject);
        }

        public bool Hiding()
        {
            return mHiding;
        }

        public void OnAnimationComplete(TrackEntry trackEntry)
        {
            mOnFinished?.Invoke();
        }

        public void Show(System.Action<bool> after, System.Action finished)
        {
            ClearTween();
            if (playAnimation)
            {
                mHiding = false;

                mBg.alpha = 0f;
                // Moves the panel 200 below its resting place before "jin" plays, e.g. a resting y
                // of 50 starts at -150.
                mBottom.anchoredPosition3D = new Vector3(mBottomPos.x, mBottomPos.y - 200, 0f);

                mOnFinished = () =>
                {
                    // The idle clip loops, and mOnFinished is cleared right after it is set, so
                    // the Complete events it raises at the end of each loop have nothing left to
                    // run.
                    mSpineAnimation.AnimationState.SetAnimation(0, "jingzhi", true);
                    mOnFinished = null;

                    LeanTween.alphaCanvas(mBg, 1f, 0.2f).setFrom(0f).updateNow().setEaseInCirc().setOnComplete(finished);
                    LeanTween.moveY(mBottom, mBottomPos.y, 0.2f).setFrom(mBottomPos.y - 200).updateNow().setEaseInCirc();
                };
                // Resets the pose and track 0 so "jin" always starts from the setup pose instead
                // of blending from the previous clip.
                mSpineAnimation.Skeleton.SetToSetupPose();
                mSpineAnimation.AnimationState.ClearTrack(0);
                mSpineAnimation.AnimationState.SetAnimation(0, "jin", false);
                // Reported at once with true, while the Spine clip is still playing; finished
                // comes later from the background fade.
                after(true);
            }
            else
            {
                mBg.alpha = 1f;
                mBottom.anchoredPosition3D = mBottomPos;
                mSpineAnimation.Skeleton.SetToSetupPose();
                mSpineAnimation.AnimationState.ClearTrack(0);
                mSpineAnimation.AnimationState.SetAnimation(0, "jingzhi", true);
                // false tells the caller no animation ran; finished is not called in this branch.
                after(false);
            }
        }

        public void Hide(System.Action<bool> after, System.Action finished)
        {
            ClearTween();
            if (playAnimation)
            {
                // Hiding stays true until the "chu" clip completes.
                mHiding = true;
                // The Spine "chu" clip and its continuation are only started after the background
                // fade ends, so the two do not run together.
                LeanTween.alphaCanvas(mBg, 0f, 0.2f).setFrom(1f).setEaseInCirc().updateNow().setOnComplete(() =>
                {
                    mOnFinished = () =>
                    {
                        mOnFinished = null;
                        mHiding = false;
                        finished?.Invoke();
                    };
                    mSpineAnimation.AnimationState.SetAnimation(0, "chu", false);
                });
                // The panel slides down 200 units while the background fades out.
                LeanTween.moveY(mBottom, mBottomPos.y - 200f, 0.2f).setFrom(mBottomPos.y).updateNow().setEaseInCirc();
                after(true);
            }
            else
            {
                after(false);
            }
        }

        public bool HaveBackground(bool checkType = true)
        {
            return false;
        }

        public void FadeInBackground()
        {

        }

        public void FadeOutBackground()
        {

        }
    }
}
