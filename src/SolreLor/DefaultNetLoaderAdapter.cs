/*
 * Default loading-indicator adapter. It only supplies the prefab path, named after the NetLoader
 * type under the common prefab folder. OnInitUI and OnShow are empty hooks for a custom layout.
 */
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// 写完Hierarchy面板的组件，要到ShareLogoAdapter的OnInitUI里面获取对应的组件赋值，
    /// 以下是默认适配器的代码。
    /// </summary>
    public class DefaultNetLoaderAdapter : INetLoaderAdapter
    {

        public string GetPath()
        {
            string prefabName = typeof(NetLoader).Name; 
            return PathUtils.CombinePath(RPrefab.PrefabCommonPath, prefabName);
        }

        public void OnInitUI(Transform transform)
        {
            
        }

        public void OnShow()
        {
            
        }
    }
}
