// Stands in for the QR code reader (SDK_QRCode): whether from a picture or the camera, it reads the text named in the setting QR_TEXT, else it finds no code.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public class SDK_QRCode : MonoBehaviour
{
    /// <summary>What the camera scan read last, or null.</summary>
    public string result { get; set; }

    static string Read()
    {
        string text = Settings.Get("QR_TEXT", null);
        return string.IsNullOrEmpty(text) ? null : text;
    }

    /// <summary>The text of the code in the picture, or null.</summary>
    public string DecodeByStaticPic(Texture2D picture)
    {
        return Read();
    }

    /// <summary>Scans the camera picture shown in preview; a code found is kept in result and handed over.</summary>
    public void OnStartDecodeQRCode(RawImage preview, Action<string> onResult)
    {
        string text = Read();
        if (text == null)
        {
            return;
        }
        result = text;
        onResult?.Invoke(text);
    }
}
