/*
 * Holds a server reply that carries only status and message strings, with no payload field.
 */
namespace MessageData
{
	public class ReqGetLeaveMessage
	{
		public string status;
		public string msg;
	}
}
