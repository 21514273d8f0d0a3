// Stands in for Lean Touch: the device stand-in puts no fingers on the screen and has no mouse wheel, so no finger is down and a pinch scales by 1.
using System.Collections.Generic;

namespace Lean.Touch
{
    public class LeanFinger
    {
    }

    public static class LeanTouch
    {
        /// <summary>No fingers: an empty list, or null when a finger count is required (none matches).</summary>
        public static List<LeanFinger> GetFingers(bool ignoreIfStartedOverGui, bool ignoreIfOverGui, int requiredFingerCount = 0)
        {
            return requiredFingerCount > 0 ? null : new List<LeanFinger>();
        }
    }

    public static class LeanGesture
    {
        public static float GetPinchScale(float wheelSensitivity = 0f) { return 1f; }

        public static float GetPinchRatio(float wheelSensitivity = 0f) { return 1f; }
    }
}
