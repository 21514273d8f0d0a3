/*
 * Drives the toast prefab. OnInitUI caches its children. OnShow sets the text, widens the
 * background to fit it, fades in, holds, fades out and hides, and chooses the error or normal icon
 * from the toast's extra data. GetParent places the toast under the window root's topmost layer,
 * which needs the root adapter to be a ReadBookWindowRootAdapter. OnInitUI must run before OnShow,
 * because every cached field is set there.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    // myprefab->commonprefab->toast
    public class ReadBookToastAdapter : IToastAdapter
    {
        private Text mLabel;

        private float mMinBgWidth = 186f;
        private float mMinTextWidth;

        private CanvasGroup mCanvasGroup;
        private GameObject mPrefab;

        private GameObject mErrorObject;
        private GameObject mTipObject;

        public void OnInitUI(Transform transform)
        {
            mErrorObject = transform.Find("mPrefab/error").gameObject;
            mTipObject = transform.Find("mPrefab/normal").gameObject;

            mPrefab = transform.Find("mPrefab").gameObject;
            mLabel = transform.Find("mPrefab/Text").GetComponent<Text>();
            mCanvasGroup = mPrefab.GetComponent<CanvasGroup>();
        }

        public void OnFlinished()
        {
            mPrefab.SetActive(false);
        }

        public void OnShow(ToastData message)
        {
            mPrefab.SetActive(true);

            // Tweens left from an earlier toast are cancelled, so its fade-out and OnFlinished
            // cannot hide this toast early.
            LeanTween.cancel(mPrefab);

            mLabel.text = message.m_sText;
            mLabel.color = Color.white;

            var trans = mPrefab.GetComponent<Image>();
            if (trans != null)
            {
                var rt = trans.rectTransform;
                var width = mMinTextWidth;
                // Example: with mMinTextWidth 0 and a preferred text width of 120, width = 186 +
                // 120 - 0 = 306; if the text is not wider than mMinTextWidth, the background stays
                // at 186.
                if (width < mLabel.preferredWidth)
                {
                    width = mMinBgWidth + mLabel.preferredWidth - width;
                }
                else
                {
                    width = mMinBgWidth;
                }

                rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
            }

            LeanTween.alphaCanvas(mCanvasGroup, 1f, 0.3f).setFrom(0);
            // The fade-out starts after 2.4 s, so the toast is fully visible from 0.3 s to 2.4 s
            // and hidden at about 2.7 s.
            LeanTween.alphaCanvas(mCanvasGroup, 0f, 0.3f).setFrom(1).setDelay(2.4f).setOnComplete(OnFlinished);

            // 触发警告图片的显示
            var errorObj = message.m_extraData as WSWSErrorData;
            // Missing extra data, or extra data of another type, gives null here and shows the
            // normal icon.
            SetTriggerByData(errorObj);

            // The toast's parent is moved to last sibling so it draws above its siblings.
            mPrefab.transform.parent.SetAsLastSibling();
        }

        public string GetPath()
        {
            var className = typeof(Toast).Name;
            return PathUtils.CombinePath(RPrefab.PrefabCommonPath, className);
        }

        private void SetTriggerByData(WSWSErrorData extraData)
        {
            if (extraData == null)
            {
                ShowTip(true);
                return;
            }

            // CONNECTION and WARN show the error object; every other level, including unknown
            // values, shows the normal one.
            var level = (ToastErrorLevel)extraData.errorLevel;
            switch (level)
            {
                case ToastErrorLevel.NORMAL:
                case ToastErrorLevel.TIP:
                    ShowTip(true);
                    break;
                case ToastErrorLevel.CONNECTION:
                case ToastErrorLevel.WARN:
                    ShowTip(false);
                    break;
                default:
                    ShowTip(true);
                    break;
            }
        }

        private void ShowTip(bool isNormal)
        {
            mErrorObject.SetActive(!isNormal);
            mTipObject.SetActive(isNormal);
        }

        public Transform GetParent()
        {
            var windowRoot = WindowRoot.Singleton.Adapter as ReadBookWindowRootAdapter;
            // If the root adapter is another type the cast yields null and this line throws.
            return windowRoot.mWindowTopest;
        }
    }
}
