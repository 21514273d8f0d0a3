/*
 * Holds a server reply with status and message strings and a ReqFreeStudyJsonTypes.Data payload.
 */
namespace MessageData
{
	public class ReqFreeStudy
	{
		public string status;
		public string msg;
		public ReqFreeStudyJsonTypes.Data data;
	}
}
