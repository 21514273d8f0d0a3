/*
 * Builds the fixed table of sound settings keyed by AUDIO_TYPE. Each key can be added only once,
 * because Dictionary.Add throws on a duplicate.
 */
using System.Collections.Generic;

namespace SolreLor
{
    public class AudioContent
    {
        public Dictionary<AUDIO_TYPE, AudioConfigData> AudioContentDic { get; private set; }

        public AudioContent()
        {
            AudioContentDic = new Dictionary<AUDIO_TYPE, AudioConfigData>();

            //不播放AudioSource
            AudioContentDic.Add(AUDIO_TYPE.NONE, new AudioConfigData(1, false, true, ""));
            //公共的点击按钮音效
            AudioContentDic.Add(AUDIO_TYPE.COMMON_CLICK, new AudioConfigData(1, false, true, ""));
        }
    }
}
