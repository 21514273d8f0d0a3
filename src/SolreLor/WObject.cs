using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// A plain object that wraps one GameObject of the UI (a prefab instance or an object already
    /// in the scene). Made through Create, it runs InitUI, InitValue and AddEvent once, joins the
    /// ObjectManager (which calls Update/LateUpdate/AppPause of those that ask for it) and leaves
    /// it when the GameObject is destroyed, calling OnDestroy.
    /// </summary>
    public class WObject
    {
        private GameObject mGameObject;

        /// <summary>
        /// The prefab path the object was made from; null for a wrapped object.
        /// </summary>
        internal string PrefabPath { get; private set; }

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject != null ? mGameObject.transform : null; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public bool activeInHierarchy
        {
            get { return mGameObject != null && mGameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Objects that survive a return to the login scene (ObjectManager.DestoryAll).
        /// </summary>
        public virtual bool DontDestory
        {
            get { return false; }
        }

        /// <summary>
        /// Wraps go. A GameObject already wrapped by a T keeps that object, so a list item handed
        /// over again does not get a second set of listeners.
        /// </summary>
        public static T Create<T>(GameObject go) where T : WObject, new()
        {
            if (go != null)
            {
                foreach (WObjectHolder holder in go.GetComponents<WObjectHolder>())
                {
                    if (holder.Owner != null && holder.Owner.GetType() == typeof(T))
                    {
                        return (T)holder.Owner;
                    }
                }
            }
            T instance = new T();
            if (go != null)
            {
                instance.Init(go);
            }
            return instance;
        }

        /// <summary>
        /// Instantiates the prefab at prefabPath under parent and wraps it.
        /// </summary>
        public static T Create<T>(string prefabPath, Transform parent) where T : WObject, new()
        {
            T instance = new T();
            Create(instance, prefabPath, parent);
            return instance;
        }

        /// <summary>
        /// The instance is named after the last part of the path. Without a prefab at the path
        /// gameObject stays null and nothing is initialised.
        /// </summary>
        protected static void Create(WObject instance, string prefabPath, Transform parent)
        {
            instance.PrefabPath = prefabPath;
            GameObject go = TSingleton<RPrefab>.Singleton.Instantiate(prefabPath, parent);
            if (go != null)
            {
                instance.Init(go);
            }
        }

        internal void Init(GameObject go)
        {
            mGameObject = go;
            go.AddComponent<WObjectHolder>().Owner = this;
            TSingleton<ObjectManager>.Singleton.Add(this);
            InitUI();
            // InitValue makes the parts that AddEvent hooks up (VideoPlayerWindow's player and skins).
            InitValue();
            AddEvent();
        }

        internal void Init(GameObject go, string prefabPath)
        {
            PrefabPath = prefabPath;
            Init(go);
        }

        /// <summary>
        /// Called by the holder when the GameObject is destroyed.
        /// </summary>
        internal virtual void OnGameObjectDestroyed()
        {
            TSingleton<ObjectManager>.Singleton.Remove(this);
            OnDestroy();
        }

        public void SetActive(bool active)
        {
            if (mGameObject != null)
            {
                mGameObject.SetActive(active);
            }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        /// <summary>
        /// The component T of the child at path (relative to this object), or null.
        /// </summary>
        public T GetComponent<T>(string path)
        {
            Transform child = transform.Find(path);
            if (child == null)
            {
                return default(T);
            }
            return child.GetComponent<T>();
        }

        public virtual void Show()
        {
            SetActive(true);
        }

        public virtual void Hide()
        {
            SetActive(false);
        }

        protected virtual void InitUI()
        {
        }

        protected virtual void AddEvent()
        {
        }

        protected virtual void InitValue()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        protected static void DestroyImmediate(Object obj)
        {
            Object.DestroyImmediate(obj);
        }
    }
}
