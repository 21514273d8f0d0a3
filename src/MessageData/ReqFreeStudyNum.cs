/*
 * Holds a server reply with status and message strings and a ReqFreeStudyNumJsonTypes.Data
 * payload.
 */
namespace MessageData
{
	public class ReqFreeStudyNum
	{
		public string status;
		public string msg;
		public ReqFreeStudyNumJsonTypes.Data data;
	}
}
