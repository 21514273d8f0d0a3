/*
 * Loads a Material by name under RPrefab.MaterialsPath through the resource manager; any other
 * result becomes null.
 */
using UnityEngine;

namespace SolreLor
{
    public class RMaterial : TSingleton<RMaterial>
    {
        public Material Load(string name)
        {
            return TSingleton<RResourceManager>.Singleton.LoadResource(PathUtils.CombinePath(RPrefab.MaterialsPath, name), typeof(Material), ".mat") as Material;
        }
    }
}
