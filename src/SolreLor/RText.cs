/*
 * Loads a TextAsset by name from the text folder through RResourceManager with a .txt suffix; the
 * as cast yields null for any other type.
 */
using SolreLor;
using UnityEngine;

namespace SolreLor
{
    public class RText : TSingleton<RText>
    {
        public RText()
        {
        }

        public TextAsset Load(string name)
        {
            return RResourceManager.Singleton.LoadResource(
                PathUtils.CombinePath(RPrefab.TextPath, name),
                typeof(TextAsset),
                ".txt") as TextAsset;
        }
    }
}
