/*
 * Plain container of five public string fields, with no logic of its own.
 */
namespace ReadBook
{
    //用于保存数据
    public class MindMapClass
    {
        public string background;
        public string MinMapBg;
        public string SiWeiIsPause;
        public string courseID;
        public string bookID;
    }
}
