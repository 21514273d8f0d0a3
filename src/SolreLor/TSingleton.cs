/*
 * Gives each derived type T one lazily created shared instance. The instance is built under a lock
 * with a second null check, so concurrent first accesses still construct only one.
 */
using VeltaTia;

namespace SolreLor
{
    public class TSingleton<T> where T : TSingleton<T>, new()
    {
        public static T Singleton
        {
            get
            {

                if (TSingleton<T>.s_Instance == null)
                {
                    lock (TSingleton<T>.SyncRoot)
                    {
                        if (TSingleton<T>.s_Instance == null)
                        {
                            TSingleton<T>.s_Instance = new T();
                            // InitSingleton runs once, inside the lock, right after the instance
                            // is stored.
                            TSingleton<T>.s_Instance.InitSingleton();
                        }
                    }
                }
                return TSingleton<T>.s_Instance;
            }
        }

        /// <summary>
        /// The same instance as Singleton, for callers that read the current data object.
        /// </summary>
        public static T Current()
        {
            return Singleton;
        }

        protected virtual void InitSingleton()
        {
        }

        /// <summary>
        /// Static fields are per closed generic type, so each T has its own instance and lock.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static T s_Instance = default(T);
    }
}
