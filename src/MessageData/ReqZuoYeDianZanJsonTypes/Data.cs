/*
 * Holds result as a string and IsZan as an int.
 */
namespace MessageData.ReqZuoYeDianZanJsonTypes
{
    public class Data
    {
        public string result;
        public int IsZan;
    }
}
