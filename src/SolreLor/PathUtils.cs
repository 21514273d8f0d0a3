using System.IO;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Path and url helpers. Paths are joined with '/', which works for urls and local files alike.
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// Folder of downloaded and generated files; ends with '/', so a file name can be added
        /// directly.
        /// </summary>
        public static string TempPath
        {
            get { return Application.temporaryCachePath + "/"; }
        }

        /// <summary>
        /// Where the files shipped in StreamingAssets are read from.
        /// </summary>
        public static string StreamingAssetsWWWPath
        {
            get { return Application.streamingAssetsPath; }
        }

        /// <summary>
        /// Joins the parts with one '/' between them, whatever slashes they already have at the
        /// joins; a leading slash of the first part and a trailing one of the last are kept. Empty
        /// parts are skipped.
        /// </summary>
        public static string CombinePath(params string[] paths)
        {
            string result = string.Empty;
            for (int i = 0; i < paths.Length; i++)
            {
                if (string.IsNullOrEmpty(paths[i]))
                {
                    continue;
                }
                if (result.Length == 0)
                {
                    result = paths[i];
                }
                else
                {
                    result = result.TrimEnd('/', '\\') + "/" + paths[i].TrimStart('/', '\\');
                }
            }
            return result;
        }

        /// <summary>
        /// The last part of a path or url, e.g. "Prefabs/UI/Toast.prefab" gives "Toast.prefab", or
        /// "Toast" without the extension.
        /// </summary>
        public static string GetFileNameFormURL(string url, bool withExtension)
        {
            if (string.IsNullOrEmpty(url))
            {
                return url;
            }
            string name = url.Substring(url.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            if (!withExtension)
            {
                int dot = name.LastIndexOf('.');
                if (dot > 0)
                {
                    name = name.Substring(0, dot);
                }
            }
            return name;
        }

        /// <summary>
        /// Creates the folder, or for a file path (isDirectory false) the folder holding it.
        /// </summary>
        public static void DirectoryCreate(string path, bool isDirectory)
        {
            string dir = isDirectory ? path : Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        public static void DirectoryDelete(string path, bool recursive)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, recursive);
            }
        }
    }
}
