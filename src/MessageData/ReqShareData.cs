/*
 * Holds a server reply whose payload is a list of ReqShareDataJsonTypes.Datum entries, plus status
 * and msg.
 */
using System.Collections.Generic;


namespace MessageData
{
	using System.Collections.Generic;

	public class ReqShareData
	{
		public List<ReqShareDataJsonTypes.Datum> data;
		public string msg;
		public string status;
	}
}
