/*
 * Holds a server reply with status and message strings and a ReqFreeZoneListJsonTypes.Data
 * payload.
 */
namespace MessageData
{
	public class ReqFreeZoneList
	{
		public string status;
		public string msg;
		public ReqFreeZoneListJsonTypes.Data data;
	}
}
