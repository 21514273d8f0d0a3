/*
 * Dialog box adapter that keeps the default open handling, then makes an AudioManager play call
 * with AUDIO_TYPE.NONE and no clip.
 */
using SolreLor;

namespace ReadBook
{
    public class ReadBookDialogboxAdapter : DefaultDialogboxAdapter
    {
        public override void OnOpen(DialogBoxData _message)
        {
            base.OnOpen(_message);

            TSingleton<AudioManager>.Singleton.Play(AUDIO_TYPE.NONE, null);
        }
    }
}
