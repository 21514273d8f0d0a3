using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolreLor
{
    /// <summary>
    /// Component that hands the clicks its object receives to onClick. It takes clicks only, so
    /// presses still reach the controls under it.
    /// </summary>
    public class UnityEventListener : MonoBehaviour, IPointerClickHandler
    {
        public Action<BaseEventData> onClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(eventData);
            }
        }
    }
}
