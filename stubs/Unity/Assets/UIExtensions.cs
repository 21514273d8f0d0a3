// Stands in for the Unity UI Extensions package: FlowLayoutGroup (layout is not computed by the stand-in).
namespace UnityEngine.UI.Extensions
{
    public class FlowLayoutGroup : LayoutGroup
    {
    }
}
