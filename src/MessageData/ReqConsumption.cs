/*
 * Holds a server reply with status and message strings and a ReqConsumptionJsonTypes.Data payload.
 */
namespace MessageData
{
	public class ReqConsumption
	{
		public string status;
		public string msg;
		public ReqConsumptionJsonTypes.Data data;
	}
}
