using UnityEngine;
using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// A graphic that shows a sprite; base of the framework's own image shapes.
    /// </summary>
    public class BaseImage : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
