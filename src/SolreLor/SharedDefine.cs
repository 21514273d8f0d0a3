/*
 * Shared enums and a dialog callback delegate for audio cues, dialog buttons and types,
 * destruction and host environments.
 */
namespace SolreLor
{
    public enum AUDIO_TYPE
    {
        NONE = 0,
        COMMON_CLICK = 10000,
    }

    /// <summary>
    /// Button values combine by bitwise OR. OK_CANCEL, CONFIRM_CANCEL, CANCELANDCONFIRMLFROM and
    /// DOUBLE all equal 3, so their values can't be told apart.
    /// </summary>
    public enum DIALOG_BOTTON_TYPE
    {
        CONFIRM = 1,
        CANCEL = 2,
        CLOSE = 4,
        OK_CANCEL = CONFIRM | CANCEL,
        CONFIRM_CANCEL = CONFIRM | CANCEL,
        CANCELANDCONFIRMLFROM = CONFIRM | CANCEL,
        DOUBLE = CONFIRM | CANCEL,
        YESORNOORCANCLE = CONFIRM | CANCEL | CLOSE,
        /// <summary>
        /// Equals 11: confirm, cancel and the extra bit 8.
        /// </summary>
        CONFIRM_CANCEL_IMG = CONFIRM | CANCEL | 8,
        CONFIRM_ORANGE = CONFIRM | 16,
    }

    public enum DIALOG_TYPE
    {
        QUIT_GAME = 10000,
        RECONNECT_FAILED_MAXTIME = 10001,
        BUYTIPS = 10003,
        BUYTIPSIOS = 10004,
    }

    public enum DestroyCondition
    {
        Immediate = 0,
        Dont = 1,
    }

    public delegate void DialogBoxCallback(DIALOG_BOTTON_TYPE buttonType, params object[] param);

    public enum HostType
    {
        UNKNOW = 0,
        DEV = 1,
        QA = 2,
        QASTRESS = 3,
        QA1 = 4,
        PRE = 5,
        ONLINE = 6,
        /// <summary>
        /// Alias names: HostType_Unknown equals UNKNOW (0), and HostType_Online equals ONLINE (6).
        /// </summary>
        HostType_Unknown = UNKNOW,
        HostType_Online = ONLINE,
    }
}
