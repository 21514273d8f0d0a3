/*
 * Holds BoFangNum and YinPinId, both as ints.
 */
namespace MessageData.ReqSetYinPinHistoryJsonTypes
{
    public class Data
    {
        public int BoFangNum;
        public int YinPinId;
    }
}
