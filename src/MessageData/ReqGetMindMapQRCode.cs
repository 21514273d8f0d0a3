/*
 * Holds a server reply with status and message strings and a ReqGetMindMapQRCodeJsonTypes.Data
 * payload.
 */
namespace MessageData
{
	public class ReqGetMindMapQRCode
	{
		public string status;
		public string msg;
		public ReqGetMindMapQRCodeJsonTypes.Data data;
	}
}
