/*
 * Plays a Spine "in" or "out" clip for a window while fading the window's own rect between alpha 0
 * and 0.8. Init caches the skeleton, subscribes to its Complete event and keeps the window rect as
 * the background. Every Complete event runs mOnFinished: Show hands it finished as is, while Hide
 * wraps finished so Hiding turns false first. The background fades can also be driven alone
 * through FadeInBackground and FadeOutBackground.
 */
using SolreLor;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace ReadBook
{
    public class RobotArmAnimation : IAnimationAdapter
    {
        /// <summary>
        /// Alpha of the background when fully shown.
        /// </summary>
        private float mFadeAlpha = 0.8f;
        SkeletonGraphic mSpineAnimation;
        private bool mHiding = false;
        private System.Action mOnFinished;

        private RectTransform background;

        public void Init(WWindow window) {
            // The window must have a child named SpineAnimation carrying a SkeletonGraphic, or
            // this line throws.
            mSpineAnimation = window.transform.Find("SpineAnimation").GetComponent<SkeletonGraphic>();
            mSpineAnimation.AnimationState.Complete += OnAnimationComplete;

            background = window.rectTransform;
        }


        public bool Hiding()
        {
            return mHiding;
        }

        private void ClearTween()
        {
            // Only the background has tweens to cancel; a Spine clip already playing keeps
            // running.
            LeanTween.cancel(background);
        }

        public void OnAnimationComplete(TrackEntry trackEntry)
        {
            mOnFinished?.Invoke();
        }

        public void Show(System.Action<bool> after, System.Action finished)
        {
            ClearTween();
            mHiding = false;

            // setRecursive(false) fades only this rect's own graphic, leaving the children's alpha
            // untouched.
            LeanTween.alpha(background, mFadeAlpha, 0.3f).setRecursive(false).setEaseLinear().updateNow();

            mOnFinished = finished;
            // The clip is not looped, so its one Complete event runs finished.
            mSpineAnimation.AnimationState.SetAnimation(0, "in", false);
            after(true);
        }

        public void Hide(System.Action<bool> after, System.Action finished)
        {
            ClearTween();
            mHiding = true;

            // The fade starts from mFadeAlpha, read from the x component of the vector passed to
            // setFrom.
            LeanTween.alpha(background, 0f, 0.2f).setFrom(new Vector3(mFadeAlpha, 0, 0)).setRecursive(false).setEaseInCirc().updateNow();

            mOnFinished = () => { mHiding = false; finished?.Invoke(); };
            mSpineAnimation.AnimationState.SetAnimation(0, "out", false);
            after(true);
        }

        public bool HaveBackground(bool checkType = true)
        {
            // True once Init has stored the window rect.
            return background != null;
        }

        public void FadeInBackground()
        {
            // Fades from 0 to the shown alpha over 0.2 s without touching the Spine clip.
            LeanTween.alpha(background, mFadeAlpha, 0.2f).setFrom(Vector3.zero).setRecursive(false).setEaseLinear().updateNow();
        }

        public void FadeOutBackground()
        {
            LeanTween.alpha(background, 0f, 0.3f).setFrom(new Vector3(mFadeAlpha, 0, 0)).setRecursive(false).setEaseInCirc().updateNow();
        }
    }
}
