/*
 * Holds a single token string, the only field of this type.
 */
namespace MessageData.ReqGetTokenJsonTypes
{
    public class Data
    {
        public string token;
    }
}
