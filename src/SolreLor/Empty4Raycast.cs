using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// A graphic that draws nothing and only catches touches, for invisible buttons.
    /// </summary>
    public class Empty4Raycast : MaskableGraphic
    {
    }
}
