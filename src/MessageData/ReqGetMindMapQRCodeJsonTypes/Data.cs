/*
 * Holds a single url string for the mind map QR code request.
 */
namespace MessageData.ReqGetMindMapQRCodeJsonTypes
{
    public class Data
    {
        public string url;
    }
}
