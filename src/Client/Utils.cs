using System;
using ReadBook;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Helpers of the reading-group and profile pages.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The thoughts page shows another student's thoughts when true, the user's own when false.
        /// </summary>
        public static bool IsMyOther { get; set; }

        /// <summary>
        /// Which source the audio pages take their urls from; set by the buy page.
        /// </summary>
        public static int AutionUrlUtil { get; set; }

        /// <summary>
        /// Folder of files the app makes for itself, such as the picture taken for the head.
        /// </summary>
        public static string ConfigSaveDir
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// Shows the like count of a like button, in the liked colour when liked.
        /// </summary>
        public static void SetZanButtonState(Button button, bool liked, string count)
        {
            Text text = CanvasManager.FindGameObj<Text>(button.transform, "text");
            text.text = count;
            text.color = liked ? new Color32(255, 114, 77, 255) : new Color32(153, 153, 153, 255);
        }

        /// <summary>
        /// Keeps data at localPath and uploads it as name; done gets the server's reply (JSON
        /// whose "files" is an array of the stored pictures' addresses).
        /// </summary>
        public static void UploadFiles(byte[] data, string name, string localPath, Action<string> done)
        {
            FileUtils.WriteAllBytes(localPath, data);
            TSingleton<FileTools>.Singleton.UploadFiles(URLS.URL_17UploadFile, data, name, done, () =>
            {
                LogUtils.LogError("UploadFiles failed: " + name);
            });
        }
    }
}
