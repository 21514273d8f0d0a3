/*
 * Holds a server reply with status and message strings and a ReqGetSchoolJsonTypes.Data payload.
 */
namespace MessageData
{
	public class ReqGetSchool
	{
		public string status;
		public string msg;
		public ReqGetSchoolJsonTypes.Data data;
	}
}
