using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// Turns the ad pictures of a scroll view page by page. Its first child is the row of
    /// pictures, whose first child is the hidden template; every few seconds the row moves on by
    /// one view width, and after the last picture back to the first.
    /// </summary>
    public class GraphinitADScroll : MonoBehaviour
    {
        private const float Interval = 3f;

        private float mTime;
        private int mPage;

        private void Update()
        {
            mTime += Time.deltaTime;
            if (mTime < Interval || transform.childCount == 0)
            {
                return;
            }
            mTime = 0f;
            Transform row = transform.GetChild(0);
            int count = row.childCount - 1;
            if (count <= 1)
            {
                return;
            }
            mPage = (mPage + 1) % count;
            float width = GetComponent<RectTransform>().rect.width;
            row.localPosition = new Vector3(-mPage * width, row.localPosition.y, row.localPosition.z);
        }
    }
}
