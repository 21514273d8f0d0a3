/*
 * Holds isPaySucc, which is a string rather than a bool.
 */
namespace MessageData.ReqUpdateDingDanInfoJsonTypes
{
    public class Data
    {
        public string isPaySucc;
    }
}
