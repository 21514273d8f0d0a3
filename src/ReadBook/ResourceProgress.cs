/*
 * Updates the launcher loading panel's progress bar and label during a download, finding both by
 * scene path when first needed and caching them.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class ResourceProgress
    {
        private Slider mSlider;
        private Text mText;

        public void OnDownLoading(string resourceName, float process)
        {
            // The lookup is repeated on each call until the object exists, so early calls made
            // before the panel is loaded are harmless.
            if (mSlider == null)
            {
                GameObject obj = GameObject.Find("LancherCanvas/mUIWindowRoot/LoadingPanel/background/Progress");
                if (obj != null)
                    mSlider = obj.GetComponent<Slider>();
            }
            if (mText == null)
            {
                GameObject obj = GameObject.Find("LancherCanvas/mUIWindowRoot/LoadingPanel/background/Text");
                if (obj != null)
                    mText = obj.GetComponent<Text>();
            }
            // Nothing is shown until both the slider and the label have been found.
            if (mText == null || mSlider == null)
                return;

            // The label reads the configured downloading text linked with the resource name.
            mText.text = StringUtils.LinkText(TextConfig.GetString(TEXT_TYPE.DOWNLOADING), resourceName);
            // The value goes straight to the Slider, which clamps it to its own min and max.
            mSlider.value = process;
        }
    }
}
