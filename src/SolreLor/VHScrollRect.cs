using SuperScrollView;
using UnityEngine.UI;

namespace SolreLor
{
    /// <summary>
    /// A horizontal scroll view inside a vertical one: drags across it turn its own pages
    /// (loopView), drags along the outer list go on to parentScroll.
    /// </summary>
    public class VHScrollRect : ScrollRect
    {
        public ScrollRect parentScroll;
        public LoopListView2 loopView;
    }
}
