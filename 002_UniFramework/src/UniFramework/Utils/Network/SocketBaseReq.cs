/*
 * Base for outgoing messages: ToByteArray serializes the instance as T, so subclasses pass
 * themselves as T.
 */
namespace UniFramework.Utils.Network
{
    /// <summary>
    /// 发送消息的基类
    /// </summary>
    public class SocketBaseReq<T> where T : class
    {
        public byte[] ToByteArray()
        {
            return ProtoBufUtil.Serialize<T>(this as T);
        }
    }
}
