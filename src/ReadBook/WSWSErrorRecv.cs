/*
 * Receiver type whose data payload holds an emoj value and error level.
 */
namespace ReadBook
{
    public class WSWSErrorData
    {
        public int emoj;
        public int errorLevel;
    }

    public class WSWSErrorRecv : WSReceiver
    {
        public WSWSErrorData data;
    }
}
