// Stands in for PathologicalGames PoolManager: pools hand out despawned instances again before they make new ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            this[poolName] = pool;
            return pool;
        }

        public void DestroyAll()
        {
            foreach (SpawnPool pool in new List<SpawnPool>(Values))
            {
                if (pool != null)
                {
                    Object.Destroy(pool.gameObject);
                }
            }
            Clear();
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();
        readonly Dictionary<string, Stack<Transform>> mDespawned = new Dictionary<string, Stack<Transform>>();
        readonly Dictionary<Transform, string> mSpawned = new Dictionary<Transform, string>();
        int mCreated;

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            if (!mPrefabs.ContainsKey(prefab.name))
            {
                mPrefabs[prefab.name] = prefab;
            }
            return Spawn(prefab.name, parent);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform instance = null;
            if (mDespawned.TryGetValue(prefabName, out Stack<Transform> despawned))
            {
                while (instance == null && despawned.Count > 0)
                {
                    instance = despawned.Pop();
                }
            }
            if (instance == null)
            {
                instance = Instantiate(mPrefabs[prefabName]).transform;
                instance.name = prefabName + (++mCreated).ToString("#000");
            }
            instance.SetParent(parent, false);
            instance.gameObject.SetActive(true);
            mSpawned[instance] = prefabName;
            return instance;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (!mSpawned.TryGetValue(instance, out string prefabName))
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} wasn't spawned from this pool.", poolName, instance.name));
                return;
            }
            mSpawned.Remove(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(parent != null ? parent : transform, false);
            if (!mDespawned.TryGetValue(prefabName, out Stack<Transform> despawned))
            {
                mDespawned[prefabName] = despawned = new Stack<Transform>();
            }
            despawned.Push(instance);
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool pool) && pool == this)
            {
                PoolManager.Pools.Remove(poolName);
            }
        }
    }
}
