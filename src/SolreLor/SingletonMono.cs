using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// The one T of the app: the one in the scene, else one made at first use on an object of its
    /// own that scene loads keep.
    /// </summary>
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T mInstance;

        public static T Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType<T>();
                }
                if (mInstance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<T>();
                }
                return mInstance;
            }
        }
    }
}
