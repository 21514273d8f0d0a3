/*
 * Holds a server reply with status and message strings and a ReqFreeZonePlanJsonTypes.Data
 * payload.
 */
namespace MessageData
{
	public class ReqFreeZonePlan
	{
		public string status;
		public string msg;
		public ReqFreeZonePlanJsonTypes.Data data;
	}
}
