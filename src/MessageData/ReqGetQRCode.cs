/*
 * Holds a server reply with status and message strings and a ReqGetQRCodeJsonTypes.Data payload.
 */
namespace MessageData
{
	public class ReqGetQRCode
	{
		public string status;
		public string msg;
		public ReqGetQRCodeJsonTypes.Data data;
	}
}
