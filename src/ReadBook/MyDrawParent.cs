using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// The radar chart of an assessment: its children "up", "down", "left" and "right" are the
    /// corners of the shape, one per score.
    /// </summary>
    public class MyDrawParent : MonoBehaviour
    {
        public Vector2 vup;
        public Vector2 vdown;
        public Vector2 vleft;
        public Vector2 vright;

        /// <summary>
        /// Moves the corners to the vectors set before.
        /// </summary>
        public void SetPos()
        {
            transform.Find("up").localPosition = vup;
            transform.Find("down").localPosition = vdown;
            transform.Find("left").localPosition = vleft;
            transform.Find("right").localPosition = vright;
        }
    }
}
