/*
 * Pins the marker to the top-right corner of its parent by putting both anchors at (1, 1) with
 * zero offset and applying the given pivot, e.g. pivot (0.5, 0.5) centres it on the corner; it
 * returns itself so calls can chain.
 */
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    public class RedPoint : WObject
    {
        public RedPoint SetPosition(Vector2 pivot)
        {
            RectTransform rt = transform.GetComponent<RectTransform>();
            rt.anchorMax = new Vector2(1, 1);
            rt.anchorMin = new Vector2(1, 1);
            rt.pivot = pivot;
            rt.anchoredPosition = new Vector2(0, 0);
            return this;
        }
    }
}
