/*
 * Plain data holders for per-quality video URLs and for a subtitle URL with an integer type.
 */
namespace ReadBook
{
    public class WSVodUrlData
    {
        public string FD;
        public string LD;
        public string SD;
        public string HD;
        public string OD;
    }

    public class SubTitleUrl
    {
        public string url;
        public int type;
    }
}
