using System;
using System.IO;
using cn.sharesdk.unity3d;
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    /// <summary>
    /// Shares through ShareSDK (the "ShareSDK" object of the scene) and opens WeChat mini
    /// programs.
    /// </summary>
    public static class ShareManeger
    {
        /// <summary>
        /// The app's own mini programs.
        /// </summary>
        public enum MiniProgram
        {
            OLD,
        }

        private const string OldMiniProgramId = "YOUR_MINI_PROGRAM_ID";

        private static ShareSDK Sdk
        {
            get { return GameObject.Find("ShareSDK").GetComponent<ShareSDK>(); }
        }

        public static bool HasInstalled_WX()
        {
            return Sdk.IsClientValid(PlatformType.WeChat);
        }

        public static bool HasInstalled_QQ()
        {
            return Sdk.IsClientValid(PlatformType.QQ);
        }

        /// <summary>
        /// Shares the picture file at imagePath.
        /// </summary>
        public static void ShareByPlatform(PlatformType type, string imagePath)
        {
            ShareContent content = new ShareContent();
            content.SetImagePath(imagePath);
            content.SetShareType(ContentType.Image);
            Sdk.ShareContent(type, content);
        }

        /// <summary>
        /// Shares a poster a page drew, given as Base64 picture data (with or without a
        /// "data:image/...;base64," head); it is kept as a file first.
        /// </summary>
        public static void ShareCutomByPlatform(PlatformType type, string imageData)
        {
            string path = PathUtils.CombinePath(PathUtils.TempPath, "poster.png");
            PathUtils.DirectoryCreate(path, false);
            File.WriteAllBytes(path, Convert.FromBase64String(imageData.Substring(imageData.IndexOf(',') + 1)));
            ShareByPlatform(type, path);
        }

        /// <summary>
        /// Shares a link with a title and a text, and the picture at imageUrl when given.
        /// </summary>
        public static void ShareTxetByPlatform(PlatformType type, string title, string text, string url, string imageUrl = null)
        {
            ShareContent content = new ShareContent();
            content.SetTitle(title);
            content.SetText(text);
            content.SetUrl(url);
            content.SetTitleUrl(url);
            if (!string.IsNullOrEmpty(imageUrl))
            {
                content.SetImageUrl(imageUrl);
            }
            content.SetShareType(ContentType.Webpage);
            Sdk.ShareContent(type, content);
        }

        public static void OpenMiniProgram(string userName, string path, int miniProgramType)
        {
            Sdk.openMiniProgram(userName, path, miniProgramType);
        }

        public static void OpenMiniProgram(MiniProgram program)
        {
            OpenMiniProgram(OldMiniProgramId, string.Empty, 0);
        }
    }
}
