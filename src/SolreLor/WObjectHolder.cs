using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Hidden component that ties a WObject to the GameObject it wraps: Create finds the wrapper
    /// of an object through it, and its OnDestroy reaches the WObject. A copy made by Instantiate
    /// starts without an owner.
    /// </summary>
    public class WObjectHolder : MonoBehaviour
    {
        internal WObject Owner { get; set; }

        private void OnDestroy()
        {
            WObject owner = Owner;
            Owner = null;
            if (owner != null)
            {
                owner.OnGameObjectDestroyed();
            }
        }
    }
}
