using System;
using System.Text;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Lookups in the UI by object name, and the decoding of text that the server sends as
    /// Base64.
    /// </summary>
    public class CanvasManager
    {
        private static CanvasManager mInstance;

        public static CanvasManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new CanvasManager();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// The component T of the object named childName anywhere under root, searched depth
        /// first; a name that is no descendant's is looked up as a path under root.
        /// </summary>
        public static T FindGameObj<T>(Transform root, string childName) where T : Component
        {
            Transform child = FindDeep(root, childName);
            if (child == null)
            {
                child = root.Find(childName);
            }
            return child == null ? null : child.GetComponent<T>();
        }

        /// <summary>
        /// The UTF-8 text that Base64 stands for.
        /// </summary>
        public static string FromBase64String(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        /// <summary>
        /// The open page (window object) of that name under the window root, or null.
        /// </summary>
        public Transform FindChild(string name)
        {
            Transform root = TSingleton<UIManager>.Singleton.mWindowRoot;
            return root == null ? null : FindDeep(root, name);
        }

        private static Transform FindDeep(Transform root, string name)
        {
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                child = FindDeep(child, name);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
