/*
 * Holds a server reply with status and message strings and a ReqGetRenShuJsonTypes.Data payload.
 */
namespace MessageData
{
	public class ReqGetRenShu
	{
		public string status;
		public string msg;
		public ReqGetRenShuJsonTypes.Data data;
	}
}
