// Stands in for the phone's photo library (Client.NativePlugins.mediaLibrary): the picker hands over the file named in the setting PHOTO_FILE, else it is cancelled.
using System;
using UnityEngine.StandIn;

namespace Client.NativePlugins
{
    public static class mediaLibrary
    {
        /// <summary>Code the picker reports when the user backs out without a photo.</summary>
        const int Cancelled = 0;

        static bool s_AllowsImageEditing;

        public static void SetAllowsImageEditing(bool allow)
        {
            s_AllowsImageEditing = allow;
        }

        /// <summary>The answer comes on the next frame, as the native picker's does.</summary>
        public static void SeletePhotos(Action<string[]> finishAction, Action<int> failAction, bool multiselect)
        {
            string file = Settings.Get("PHOTO_FILE", null);
            MainThread.Post(() =>
            {
                if (string.IsNullOrEmpty(file))
                {
                    failAction?.Invoke(Cancelled);
                    return;
                }
                finishAction?.Invoke(new[] { file });
            });
        }
    }
}
