/*
 * Carries a payment query answer, in which isPaySucc is a string rather than a bool.
 */
namespace MessageData.ReqAppWeChatPayQueryJsonTypes
{
    public class Data
    {
        public string isPaySucc;
        public string errorinfo;
    }
}
