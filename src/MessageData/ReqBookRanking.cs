/*
 * Holds a server reply with status, msg, the haoshi string and a ReqBookRankingJsonTypes.Data
 * payload.
 */
namespace MessageData
{
	public class ReqBookRanking
	{
		public string haoshi;
		public string status;
		public string msg;
		public ReqBookRankingJsonTypes.Data data;
	}
}
