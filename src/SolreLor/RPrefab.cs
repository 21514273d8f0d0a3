/*
 * Holds the resource folder layout and creates, finds and removes GameObjects built from prefabs.
 * Loading goes through the resource manager by path. Instantiate can route through PoolManager
 * pools named after the prefab's file name, creating a pool on first use. Destory returns an
 * object to the pool matching its name, or destroys it outright. Instances are named with that
 * same file name, which is how Destory later finds the matching pool.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using PathologicalGames;

namespace SolreLor
{
    public class RPrefab : TSingleton<RPrefab>
    {
        public static string PrefabPath { get { return "Prefabs/"; } }
        public static string AudioPath { get { return "Audio/"; } }
        public static string MaterialsPath { get { return "Materials/"; } }
        public static string TextPath { get { return "Text/"; } }
        public static string ShadersPath { get { return "Shaders/"; } }


        /// <summary>
        /// Nested folders are built on the base ones through PathUtils.CombinePath, so changing
        /// PrefabPath or PrefabUIPath moves everything below them.
        /// </summary>
        public static string PreFabTexturePath { get { return PathUtils.CombinePath(PrefabPath, "Textures"); } }
        public static string PrefabUIPath { get { return PathUtils.CombinePath(PrefabPath, "UI"); } } //UI
        public static string PrefabCommonPath { get { return PathUtils.CombinePath(PrefabUIPath, "Common"); } } //界面
        public static string PrefabAnimPath { get { return PathUtils.CombinePath(PrefabPath, "Animation"); } } //动画
        public string PrefabItemPath { get { return PathUtils.CombinePath(PrefabUIPath, "Items"); } }
        public string PrefabEffectPath { get { return PathUtils.CombinePath(PrefabUIPath, "Effect"); } }
        public GameObject Find(string tagName)
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tagName);

            // Returns null unless exactly one object carries the tag, so an ambiguous tag gives
            // null rather than the first match.
            if (gameObjects == null || gameObjects.Length != 1)
            {
                return null;
            }

            return gameObjects[0];
        }

        public GameObject Find(string tagName, string name)
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tagName);

            if (gameObjects == null || gameObjects.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < gameObjects.Length; ++i)
            {
                // The first object that has both the tag and the exact name is returned.
                if (gameObjects[i].gameObject.name == name)
                {
                    return gameObjects[i];
                }

            }
            return null;


        }

        public GameObject Load(string path)
        {
            return TSingleton<RResourceManager>.Singleton.LoadResource(path, typeof(UnityEngine.GameObject), ".prefab") as GameObject;
        }

        public void Destory(GameObject gameObject)
        {
            if (gameObject == null)
                return;
            SpawnPool pool;
            // The pool is looked up by the object's current name; an object renamed after spawning
            // is not matched and goes to DestroyImmediate instead.
            if (PoolManager.Pools.TryGetValue(gameObject.name, out pool))
            {
                // Trigger entries are cleared before despawn so a reused instance starts with no
                // handlers from its previous use.
                var eventTrigger = gameObject.GetComponent<EventTrigger>();
                if (eventTrigger != null)
                    eventTrigger.triggers.Clear();
                pool.Despawn(gameObject.transform, pool.transform);
            }
            else
                Object.DestroyImmediate(gameObject);
        }
        public GameObject Instantiate(GameObject prefab, Transform parent, string name = "")
        {
            if (prefab == null)
                return null;
            GameObject prefabObj = GameObject.Instantiate(prefab, parent, false);
            prefabObj.transform.localScale = prefab.transform.localScale;
            if (!string.IsNullOrEmpty(name))
                prefabObj.name = name;
            return prefabObj;
        }

        public GameObject Instantiate(string path, Transform parent, bool bUsePool = false)
        {
            // When an existing pool is named after the file, it spawns the instance. Otherwise the
            // prefab is loaded and a new pool is created for it. If loading fails, the plain path
            // below loads again and returns null for a missing prefab.
            if (bUsePool)
            {
                SpawnPool pool;
                string name = PathUtils.GetFileNameFormURL(path, true);
                if (PoolManager.Pools.TryGetValue(name, out pool))
                {
                    var obj = pool.Spawn(name, parent).gameObject;
                    obj.name = name;
                    return obj;
                }

                GameObject prefab = Load(path);
                if (prefab != null)
                {
                    pool = PoolManager.Pools.Create(name);
                    Transform obj = pool.Spawn(prefab, parent);
                    obj.name = name;
                    return obj.gameObject;
                }
            }
            // Named by PathUtils.GetFileNameFormURL in the same way as pooled instances, so
            // Destory looks up the same pool name for both.
            return Instantiate(Load(path), parent, PathUtils.GetFileNameFormURL(path, true));
        }
    }
}
