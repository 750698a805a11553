/*
 * Splits the byte stream in a CircularBuffer into packets of length prefix, fixed-size head, body
 * and CRC. DoParse is a two-state machine: it reads the prefix, then waits until head, body and
 * CRC are all buffered and reads them into the inherited fields, returning true once per finished
 * packet. The length, head and CRC arrays are reused for every packet, while the body gets a new
 * array each time.
 */
using System;
using System.IO;
using UnityEngine.Events;

namespace UniFramework.Utils.Network
{
    /// <summary>
    /// 套接字数据包解析器
    /// <para>1网络封包格式与实际使用socket格式不同，实际使用socket格式在这里进行区分 2来重载，取出数据_引用</para>
    /// </summary>
    public class SocketPacketParser : SocketPacket, IDisposable
    {
        /// <summary>
        /// Static, so one set of listeners hears about every parser that is disposed.
        /// </summary>
        public static readonly UnityEvent<SocketPacketParser> ON_DISPOSE = new();

        /// <summary>
        /// 数据接收缓冲区
        /// </summary>
        private readonly CircularBuffer buffer;

        private PacketParserState state; // 状态

        public MemoryStream stream { get; private set; }

        // 无消息头的包
        public SocketPacketParser(CircularBuffer buffer, int headSize, int mLengthSize = SocketConstant.PACKET_LENGTH_SIZE)
        {
            this.buffer = buffer;
            this.state = PacketParserState.PacketSize;
            Init(headSize, mLengthSize);
            // Must follow Init, which sets lengthSize.
            this.lengthBytes = new byte[lengthSize];
            this.crcBytes = new byte[SocketConstant.CRC_SIZE];
        }

        // 实际使用socket类初始化，与parser重载
        private void Init(int mHeadSize, int mLengthSize = SocketConstant.PACKET_LENGTH_SIZE)
        {
            this.lengthSize = mLengthSize;
            this.headBytes = new byte[mHeadSize];
            this.state = PacketParserState.PacketSize;
        }

        /// <summary>
        ///  处理数据方法 会把一个完整的数据包解析成包头和包体，包头存入packet.headBytes,包体存入packet.bodyBytes
        ///  因为在主线程执行的渐变式解析，如果不使用try，在解析出错时会陷入后台线程死循环，需要捕获异常并退出
        /// </summary>
        public bool DoParse()
        {
            // 第一步，先处理到长度标识
            if (this.state == PacketParserState.PacketSize)
            {
                if (this.buffer.Length < this.lengthSize)
                {
                    return false;
                }

                this.buffer.Read(this.lengthBytes, 0, this.lengthSize);

                // The prefix is big-endian and counts head plus body, but neither itself nor the
                // CRC: with lengthSize 4, headSize 7 and a value of 17, bodySize is 10 and
                // totalSize is 21.
                this.headWithBodySize = this.lengthBytes.DoConvertBitToInt(0);
                this.bodySize = this.headWithBodySize - this.headSize;
                this.totalSize = this.headWithBodySize + this.lengthSize;

                // Rejects negative sizes and anything over 1048560 bytes (1 MiB minus 16).
                if (this.totalSize > SocketConstant.PACKET_MAX_SIZE || this.totalSize < 0)
                {
                    // The prefix has already been taken from the buffer when this throws, so the
                    // buffer no longer starts at a packet boundary.
                    throw new Exception($"数据长度错误: {this.totalSize}");
                }

                this.state = PacketParserState.PacketBody;
            }

            // 第二步，处理到数据包
            if (this.state == PacketParserState.PacketBody)
            {
                // Waits until head, body and CRC are complete, so a packet is never split across calls.
                if (this.buffer.Length < this.headWithBodySize + SocketConstant.CRC_SIZE)
                {
                    return false;
                }

                // 相当于是跳过4字节的长度位开始读取
                this.bodyBytes = new byte[this.bodySize];
                // headBytes is overwritten in place, so a packet's head must be copied out, as
                // SocketBaseMsg's constructor does, before the next successful DoParse.
                this.buffer.Read(this.headBytes, 0, this.headSize);
                this.buffer.Read(this.bodyBytes, 0, bodySize);
                this.buffer.Read(crcBytes, 0, SocketConstant.CRC_SIZE);

                // 一个消息包解析完成后，修改状态为 数据包长度 开始读取下一个数据包
                this.state = PacketParserState.PacketSize;
                // Only one packet is taken per call, so further whole packets already buffered
                // need more calls to drain.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            this.stream?.Dispose();
            ON_DISPOSE.Invoke(this);
        }
    }
}
