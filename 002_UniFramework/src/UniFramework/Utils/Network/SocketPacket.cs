/*
 * Holds the pieces of one received packet, namely the length prefix, head, body and CRC bytes,
 * with their sizes; SocketPacketParser fills them and SocketBaseMsg reads the head and body.
 */
namespace UniFramework.Utils.Network
{
    /// <summary>
    /// socket协议信息包，net消息解析后存入该类
    /// </summary>
    public class SocketPacket
    {
        public int lengthSize { get; protected set; } //  数据包内标识数据包大小的字节数

        /// <summary>
        /// 本类占用的总字节数，等于headWithBodySize+lengthSize
        /// </summary>
        public int totalSize;
        /// <summary>
        /// 数据包内标识的大小，相当于是包体长度+包头长度
        /// </summary>
        public int headWithBodySize;
        /// <summary>
        /// 包体
        /// </summary>
        protected int bodySize; //  headWithBodySize-headSize
        protected byte[] lengthBytes;
        protected byte[] headBytes;
        protected byte[] bodyBytes;
        protected byte[] crcBytes;

        /// <summary>
        /// Derived from headBytes, so reading it throws a NullReferenceException until headBytes is
        /// assigned.
        /// </summary>
        public int headSize => headBytes.Length;

        public byte[] GetLengthBytes()
        {
            // These getters hand out the packet's own arrays, not copies.
            return lengthBytes;
        }

        public byte[] GetBodyBytes()
        {
            return bodyBytes;
        }

        public byte[] GetHeadBytes()
        {
            return headBytes;
        }

        public byte[] GetCRCBytes()
        {
            return crcBytes;
        }
    }
}
