/*
 * Holds audio settings per AUDIO_TYPE: each AudioConfigData carries a type, loop and stop-same
 * flags and a path, and AudioConfig looks these up in the dictionary of an AudioContent.
 */
namespace SolreLor
{
    /// <summary>
    /// 音频配置类
    /// </summary>
    public class AudioConfigData
    {
        public int type;
        public bool loop;       //是否循环
        public bool stopSame;   //是否停止之前同类型的声音
        public string path;

        public AudioConfigData(int type, bool loop, bool stopSame, string path)
        {
            this.type = type;
            this.loop = loop;
            this.stopSame = stopSame;
            this.path = path;
        }
    }

    public class AudioConfig : TSingleton<AudioConfig>
    {
        private AudioContent mAudioContent = new AudioContent();

        public AudioConfigData GetAudioConfig(AUDIO_TYPE type)
        {
            // Reads through the shared Singleton's content rather than this instance's, and
            // returns null for a type with no entry.
            if (AudioConfig.Singleton.mAudioContent.AudioContentDic.TryGetValue(type, out AudioConfigData audioConfigData))
            {
                return audioConfigData;
            }
            return null;
        }

    }
}
