/*
 * Holds a single url string, the only field of this type.
 */
namespace MessageData.ReqGetQRCodeJsonTypes
{
    public class Data
    {
        public string url;
    }
}
