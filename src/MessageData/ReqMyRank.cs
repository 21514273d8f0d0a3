/*
 * Holds a server reply with status, msg, the haoshi string and a ReqMyRankJsonTypes.Data payload.
 */
namespace MessageData
{
	public class ReqMyRank
	{
		public string haoshi;
		public string status;
		public string msg;
		public ReqMyRankJsonTypes.Data data;
	}
}
