using UnityEngine.EventSystems;

namespace SolreLor
{
    /// <summary>
    /// Pointer and drag listener component of the UI, an EventTrigger.
    /// </summary>
    public class UnityEventListener : EventTrigger
    {
    }
}
