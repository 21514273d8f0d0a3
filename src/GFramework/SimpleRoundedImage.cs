using UnityEngine.UI;

namespace GFramework
{
    /// <summary>
    /// An image drawn with rounded corners.
    /// </summary>
    public class SimpleRoundedImage : Image
    {
    }
}
