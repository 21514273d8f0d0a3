/*
 * Net loader adapter that points at the NetLoader prefab under the common prefab path; its init
 * and show hooks do nothing.
 */
using SolreLor;

namespace ReadBook
{
    // myprefab->commonprefab->netloader
    public class ReadBookNetLoaderAdapter : INetLoaderAdapter
    {
        public string GetPath()
        {
            // The prefab file is named after the NetLoader type, so renaming that class changes
            // the path.
            var className = typeof(NetLoader).Name;
            return PathUtils.CombinePath(RPrefab.PrefabCommonPath, className);
        }

        public void OnInitUI(UnityEngine.Transform transform)
        {
        }

        public void OnShow()
        {
        }
    }
}
