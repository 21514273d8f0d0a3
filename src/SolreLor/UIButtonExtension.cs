using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// The app's button component; it clicks as a Button does (UIManager.AddListenerAndVoice adds
    /// the click sound).
    /// </summary>
    public class UIButtonExtension : Button
    {
    }
}
