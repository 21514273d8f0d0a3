/*
 * Animates a course detail window opening: the course item grows and slides from a start position
 * the window supplies into its layout position, and then the detail panel and the "Animation"
 * group fade in. Init must run before Show to cache the item, the two CanvasGroups and the item's
 * resting local position. When Utils.IsNative() is true, the movement is skipped and the item
 * snaps into place before the fades. Hide plays nothing and reports false, and this adapter has no
 * background.
 */
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    internal class CourseDetailAnimation : IAnimationAdapter
    {
        private float duration = 0.3f;
        /// <summary>
        /// The item starts at 1 / 1.43, about 0.70 of its full size, and scales up to 1.
        /// </summary>
        private float scaleFac = 1.43f;
        private bool mHiding = false;
        public void Init(WWindow window)
        {
            // The window must implement CourseDetailAniInterface, since the cast throws otherwise;
            // Show takes the item's start point from it.
            detailWindow = (CourseDetailAniInterface)window;
            mCourseItem = window.transform.Find("CourseItem/item");
            mCourseDetail = window.GetComponent<CanvasGroup>("CourseItem/detail");
            mAnimation = window.GetComponent<CanvasGroup>("Animation");
            // The item's resting position as laid out, used as the target of the slide in Show.
            mDetailPos = mCourseItem.localPosition;
        }

        public bool Hiding()
        {
            return mHiding;
        }

        private void ClearTween()
        {
            // Cancels the running tweens on all three objects so a repeated Show does not leave
            // old moves or fades running against new ones.
            LeanTween.cancel(mCourseItem.gameObject);
            LeanTween.cancel(mCourseDetail.gameObject);
            LeanTween.cancel(mAnimation.gameObject);
        }

        private Transform mCourseItem;
        private CanvasGroup mCourseDetail;
        private CanvasGroup mAnimation;

        private CourseDetailAniInterface detailWindow;

        private Vector3 mDetailPos;
        public void Show(System.Action<bool> after, System.Action finished)
        {
            ClearTween();

            if (!Utils.IsNative())
            {
                Vector3 itemStartPos = detailWindow.GetStartPos();
                // The start point is converted through InverseTransformPoint into the item's
                // parent space, because LeanMoveLocal tweens local coordinates.
                itemStartPos = mCourseItem.parent.InverseTransformPoint(itemStartPos);

                // Both groups are hidden during the move and only fade in from the move's
                // completion callback.
                mCourseDetail.gameObject.SetActive(false);
                mAnimation.gameObject.SetActive(false);

                // Scale and move run together for 0.3 s; updateNow applies the starting values at
                // once, so the item is not drawn for a frame at its old size and place.
                var t1 = mCourseItem.LeanScale(Vector3.one, duration).setFrom(Vector3.one / scaleFac).updateNow().setEaseOutQuad();
                var t2 = mCourseItem.LeanMoveLocal(mDetailPos, duration).setFrom(itemStartPos).updateNow().setEaseOutQuad().setOnComplete(() =>
                {
                    AniShowObject(mCourseDetail, true, null);
                    AniShowObject(mAnimation, true, finished);
                });
            }
            else
            {
                // Without the move, the item snaps straight to full size at its resting position.
                mCourseItem.transform.localScale = Vector3.one;
                mCourseItem.transform.localPosition = mDetailPos;
                AniShowObject(mCourseDetail, true, null);
                AniShowObject(mAnimation, true, finished);
            }
            // Called at once with true, before any tween ends; finished only runs later, when the
            // Animation group's fade completes.
            after(true);
        }

        public void Hide(System.Action<bool> after, System.Action finished)
        {
            // No hide animation: false is reported at once and finished is never called.
            after(false);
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


        /// <summary>
        /// Fades a CanvasGroup over 0.2 s; when showing, the object is enabled before fading from 0
        /// to 1, and when hiding it stays enabled until the fade to 0 ends, so the fade is visible
        /// both ways.
        /// </summary>
        public void AniShowObject(CanvasGroup canvasGroup, bool active, System.Action onFinished)
        {
            LeanTween.cancel(canvasGroup.gameObject);

            if (active)
            {
                canvasGroup.gameObject.SetActive(active);

                LeanTween.alphaCanvas(canvasGroup, 1f, 0.2f).setFrom(0f).updateNow().setEaseInOutQuad().setOnComplete(onFinished);
            }
            else
            {
                LeanTween.alphaCanvas(canvasGroup, 0f, 0.2f).setFrom(1f).updateNow().setEaseInOutQuad().setOnComplete(() =>
                {
                    canvasGroup.gameObject.SetActive(active);
                    onFinished?.Invoke();
                });
            }
        }
    }
}
