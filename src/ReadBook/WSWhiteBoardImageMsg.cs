using MessageData;

namespace ReadBook
{
    /// <summary>
    /// 学生发送的协议只需要继承发送基类
    /// </summary>
    public class WSWhiteBoardImageMsg : WSSender
    {
       
    }

}
