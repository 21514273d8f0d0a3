using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace SolreLor
{
    /// <summary>
    /// Which asset bundle holds which asset, read from AssetMap.json beside the bundles
    /// (MethodManager.GetResPath):
    /// {"bundles":[{"name":"ui_main","type":"Init","assets":["Prefabs/UI/Main/UIMainMenuTabWindow"]}]}.
    /// Without the file no asset is in a bundle and everything loads from Resources.
    /// </summary>
    public class RAssetMap : TSingleton<RAssetMap>
    {
        private Dictionary<string, string> mAssetBundles;
        private Dictionary<string, BundleType> mBundleTypes;

        private void Load()
        {
            if (mAssetBundles != null)
            {
                return;
            }
            mAssetBundles = new Dictionary<string, string>();
            mBundleTypes = new Dictionary<string, BundleType>();
            string path = MethodManager.GetResPath("AssetMap.json");
            if (!File.Exists(path))
            {
                return;
            }
            JsonData bundles = JsonMapper.ToObject(File.ReadAllText(path))["bundles"];
            for (int i = 0; i < bundles.Count; i++)
            {
                string name = bundles[i]["name"].ToString();
                mBundleTypes[name] = (BundleType)Enum.Parse(typeof(BundleType), bundles[i]["type"].ToString(), true);
                JsonData assets = bundles[i]["assets"];
                for (int j = 0; j < assets.Count; j++)
                {
                    mAssetBundles[assets[j].ToString()] = name;
                }
            }
        }

        /// <summary>
        /// The bundle holding the asset, or null when it is not in a bundle.
        /// </summary>
        public string GetBundelName(string assetPath)
        {
            Load();
            string name;
            mAssetBundles.TryGetValue(assetPath, out name);
            return name;
        }

        public List<string> GetAllBundleName()
        {
            Load();
            return new List<string>(mBundleTypes.Keys);
        }

        public IEnumerable<string> GetBundleByType(BundleType type)
        {
            Load();
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, BundleType> pair in mBundleTypes)
            {
                if (pair.Value == type)
                {
                    names.Add(pair.Key);
                }
            }
            return names;
        }

        /// <summary>
        /// Forgets the map; it is read again on the next question.
        /// </summary>
        public void Clear()
        {
            mAssetBundles = null;
            mBundleTypes = null;
        }
    }
}
