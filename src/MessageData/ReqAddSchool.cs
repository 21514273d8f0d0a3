/*
 * Holds a server reply with status and message strings and a payload of type
 * ReqAddSchoolJsonTypes.Data.
 */
namespace MessageData
{
	public class ReqAddSchool
	{
		public string status;
		public string msg;
		public ReqAddSchoolJsonTypes.Data data;
	}
}
