// Stands in for the photo picker on the "WeChatComponent" object (SDK_Photo): it hands over the file named in the setting PHOTO_FILE, else it is cancelled and answers nothing.
using System;
using UnityEngine;
using UnityEngine.StandIn;

public class SDK_Photo : MonoBehaviour
{
    public void SelectPhoto(Action<string> onSelected)
    {
        string file = Settings.Get("PHOTO_FILE", null);
        if (string.IsNullOrEmpty(file))
        {
            return;
        }
        MainThread.Post(() => onSelected?.Invoke(file));
    }
}
