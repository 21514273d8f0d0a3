/*
 * Implements IToastAdapter for a toast prefab: finds its background Image, Text label and
 * LeanTweenVisual once, then resets, fills and replays it for each message. OnInitUI must run
 * before OnShow, since OnShow uses the cached fields and the recorded start position. The
 * background height follows the label's preferred height plus padding, and OnFlinished hides the
 * toast again.
 */
using DentedPixel.LTEditor;
using UnityEngine;
using UnityEngine.UI;

namespace SolreLor
{
    public class DefaultToastAdapter : IToastAdapter
    {
        /// <summary>
        /// The child object literally named "mPrefab", found by nameof in OnInitUI.
        /// </summary>
        public GameObject mPrefab;

        public int bgMinHeigh = 50;
        /// <summary>
        /// Extra height added to the label's preferred height when sizing the background.
        /// </summary>
        public int bgPaddingHeigh = 40;

        Image sprite;
        Text label;
        private LeanTweenVisual mLeanTween;
        private Vector3 position = Vector3.zero;
        public string GetPath()
        {
            // Resolves the toast prefab path from the Toast class name under the common prefab
            // folder.
            string className = typeof(SolreLor.Toast).Name;
            return PathUtils.CombinePath(RPrefab.PrefabCommonPath, className);
        }

        public void OnInitUI(Transform transform)
        {
            if (mLeanTween == null)
            {
                // The tween component is looked up only once and kept across repeated
                // initialisations.
                mLeanTween = transform.GetComponent<LeanTweenVisual>();
            }
            mPrefab = transform.Find(nameof(mPrefab)).gameObject;
            sprite = transform.GetComponentInChildren<Image>();
            label = transform.GetComponentInChildren<Text>();
            // Stored so each OnShow can put the toast back where it started.
            position = mPrefab.transform.localPosition;
        }
        public void OnFlinished(GameObject go)
        {
            if (go != null)
            {
                mPrefab.SetActive(false);
            }
        }

        public void OnShow(ToastData message)
        {
            // Starts from zero scale at the original position, and cancels tweens still running on
            // the image and label so a new toast does not inherit an old animation.
            mPrefab.transform.localScale = Vector3.zero;
            mPrefab.transform.localPosition = position;
            mPrefab.SetActive(true);
            LeanTween.cancel(sprite.gameObject);
            LeanTween.cancel(label.gameObject);

            label.text = message.m_sText;
            label.color = Color.white;
            if (sprite != null)
            {
                sprite.color = Color.white;
                RectTransform rectTransform = sprite.rectTransform;
                float difHeigh = bgMinHeigh;

                // The height is normally the label's preferred height plus padding: a 30-unit
                // label gives 30 + 40 = 70.
                if (bgMinHeigh > label.preferredHeight + bgMinHeigh)
                {
                    difHeigh = bgMinHeigh + bgPaddingHeigh;
                }
                else
                {
                    difHeigh = label.preferredHeight + bgPaddingHeigh;
                }
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, difHeigh);
            }
            // Replays the tweens configured on the LeanTweenVisual from the reset state.
            mLeanTween.buildAllTweensAgainNow();
        }

        #region ------------------ 重写特位函数(非必要)
        /// <summary>
        /// Places toasts under the window-top layer held by UIManager.
        /// </summary>
        public Transform GetParent()
        {
            return UIManager.Singleton.mWindowTop;
        }
        #endregion
    }
}
