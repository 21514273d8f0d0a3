/*
 * Loads an AudioClip by name under RPrefab.AudioPath through the resource manager; any other
 * result becomes null.
 */
using UnityEngine;

namespace SolreLor
{
    public class RAudio : TSingleton<RAudio>
    {
        public AudioClip Load(string name)
        {
            return TSingleton<RResourceManager>.Singleton.LoadResource(PathUtils.CombinePath(RPrefab.AudioPath, name), typeof(AudioClip), ".ogg") as AudioClip;
        }
    }
}
