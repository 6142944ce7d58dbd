/*
 * Plain data record with a nullable id, two strings and an integer message type.
 */
namespace ELMEREX
{
    public class ChatData
    {
        public int? Id;
        public string NickName;
        public int MsgType;
        public string Content;
    }
}
