/*
 * Base for received messages: ToByteArray serializes the instance as T, so subclasses pass
 * themselves as T.
 */
namespace UniFramework.Utils.Network
{
    /// <summary>
    /// 接收消息的基类
    /// </summary>
    public class SocketBaseResp<T> where T : class
    {
        public byte[] ToByteArray()
        {
            return ProtoBufUtil.Serialize<T>(this as T);
        }
    }
}
