/*
 * Holds a result flag and an errorInfo string in a Datum.
 */
namespace MessageData.ReqModifyingDataJsonTypes
{
    public class Datum
    {
        public string errorInfo;
        public bool result;
    }
}
