/*
 * Loads a Shader by name from the materials folder through RResourceManager with a .shader suffix;
 * the as cast yields null for any other type.
 */
using SolreLor;
using UnityEngine;

namespace SolreLor
{
    public class RShader : TSingleton<RShader>
    {
        public RShader()
        {
        }

        public Shader Load(string name)
        {
            return RResourceManager.Singleton.LoadResource(
                PathUtils.CombinePath(RPrefab.MaterialsPath, name),
                typeof(Shader),
                ".shader") as Shader;
        }
    }
}
