/*
 * Represents one socket message as a module byte, a command byte, a state byte, a four-byte
 * big-endian sequence and a raw protobuf body. It is built either from a parsed SocketPacket or
 * from fields given by the sender, and every constructor ends in Init, which derives seq, isError,
 * module and crc from the raw fields. ToByteArray lays out the wire form as an optional length
 * prefix, seven head bytes and the body.
 */
using System;

namespace UniFramework.Utils.Network
{
    /// <summary>
    /// 套接字基础消息
    /// </summary>
    public class SocketBaseMsg
    {
        public byte bModule { get; private set; } // 端口模块 1字节
        public sbyte bCmd { get; private set; } // Command 1字节
        public byte bState { get; private set; } // 通用的响应状态 byte1:是否需要响应,1需要,0不需要,byte2: 0请求,1响应. byte3:是否错误 1错误0成功 byte4～byte7 预留
        public byte[] bSeq { get; private set; } // 序列号字段 4字节
        public byte[] bRawData { get; private set; } // 实际数据，大小根据Length确定
        public bool isValid { get; private set; } // 是否合法
        public int seq { get; private set; } // 消息序列号-根据bSeq生成
        public bool isError { get; private set; } // 是否错误消息
        public byte[] crc { get; private set; } // 校验码
        public ELSocketModule module { get; private set; } // 端口模块

        public SocketBaseMsg(SocketPacket packet)
        {
            this.isValid = false;

            try
            {
                byte[] headbytes = packet.GetHeadBytes();
                // The head layout is [0] module, [1] command, [2] state and [3..6] sequence. The
                // big-endian copy keeps the sequence bytes in sent order and puts them in a fresh
                // array, because the parser refills its head array for each packet.
                this.bSeq = headbytes.DoByteCopyWithEndian(4, 3);
                Init(headbytes[0], (sbyte)headbytes[1], headbytes[2], bSeq, packet.GetBodyBytes());
            }
            catch (Exception aException)
            {
                Console.WriteLine(aException);
                throw;
            }
        }

        /// <summary>
        /// 构建基础消息
        /// </summary>
        /// <param name="module">端口</param>
        /// <param name="cmd">命令</param>
        /// <param name="state">响应状态</param>
        /// <param name="seq">序号</param>
        /// <param name="mRawData">数据包</param>
        public SocketBaseMsg(ELSocketModule module, int cmd, byte state, int seq, byte[] mRawData)
        {
            this.isValid = false;

            try
            {
                this.bSeq = NetworkUtil.DoConvertIntToBit(seq);
                // The (sbyte) cast keeps only the low 8 bits in the default unchecked context, so
                // cmd 200 is stored as -56.
                Init((byte)module, (sbyte)cmd, state, this.bSeq, mRawData);
            }
            catch (Exception aException)
            {
                Console.WriteLine(aException);
                throw;
            }
        }

        public SocketBaseMsg(ELSocketModule module, sbyte cmd, byte state, byte[] seq, byte[] mRawData)
        {
            Init((byte)module, cmd, state, seq, mRawData);
        }

        public SocketBaseMsg(byte module, sbyte cmd, byte state, byte[] seq, byte[] mRawData)
        {
            Init(module, cmd, state, seq, mRawData);
        }


        private void Init(byte module, sbyte cmd, byte state, byte[] seq, byte[] mRawData)
        {
            this.bModule = module;
            this.bCmd = cmd;
            this.bState = state;
            this.bSeq = seq;
            // A null body is replaced by an empty array, so GetLength and ToByteArray never see
            // null.
            this.bRawData = mRawData ?? new byte[0];
            this.seq = this.bSeq.DoConvertBitToInt();

            // Only bit 0x10 of the state byte marks an error: state 0x11 gives isError true, and
            // 0x01 gives false.
            this.isError = (bState & 0x10) == 0x10;
            this.module = (ELSocketModule)bModule;
            // crc is taken over ToByteArray(), which holds the length prefix, head and body, so it
            // must come after every raw field is assigned; isValid turns true only after it
            // succeeds.
            this.crc = CRCHelper.CalcCRCBytes(ToByteArray());

            isValid = true;
        }

        /// <summary>
        /// 取得序列号的int值  按位与
        /// </summary>
        public int GetSeqInt()
        {
            return bSeq.DoConvertBitToInt();
        }

        /// <summary>
        /// 得到数据长度 封包长度-前4字节 用于写入数据包格式
        /// </summary>
        public int GetLength()
        {
            // Counts head plus body but not the length prefix; ToByteArray adds PACKET_LENGTH_SIZE
            // on top when it writes the prefix.
            return SocketConstant.PACKET_HEAD_SIZE + this.bRawData.Length;
        }

        /// <summary>
        /// 得到长度4字节的byte[]
        /// </summary>
        public byte[] GetLengthByteArray()
        {
            return NetworkUtil.DoConvertIntToBit(this.GetLength());
        }

        /// <summary>
        /// 得到头部7字节的byte[]
        /// </summary>
        public byte[] GetHeadByteArray()
        {
            byte[] resultByteArray = new byte[] { bModule, (byte)bCmd, bState, 0x00, 0x00, 0x00, 0x00 };
            // The four sequence bytes fill indexes 3 to 6; DoReplace cuts a longer bSeq at the
            // array end.
            resultByteArray.DoReplace(bSeq, 3);
            return resultByteArray;
        }

        // 根据参数把数据转为byte[],用于网络发送
        /// <param name="needLengthBytes">是否需要长度前4字节，有些模式不需要</param>
        public byte[] ToByteArray(bool needLengthBytes = true)
        {
            int addLength = needLengthBytes ? SocketConstant.PACKET_LENGTH_SIZE : 0; // 是否需要最前面的长度4字节            
            int confirmLength = this.GetLength(); // 长度
            byte[] resultBytes = new byte[addLength + confirmLength];  // 包总长，4字节需要要长度加包体长度

            int currentLength = 0;
            void DoAdd(byte[] addByte)
            {
                // currentLength advances by each piece written, so the prefix, head and body
                // follow one another with no gaps.
                resultBytes.DoReplace(addByte, currentLength);
                currentLength += addByte.Length;
            }

            if (needLengthBytes)
            {
                DoAdd(this.GetLengthByteArray());
            }

            DoAdd(this.GetHeadByteArray());
            DoAdd(this.bRawData);

            return resultBytes;
        }

        /// <summary>
        /// 得到消息
        /// </summary>
        public T GetMessage<T>()
        {
            try
            {
                // Exceptions from decoding the body as T are logged and rethrown to the caller.
                return ProtoBufUtil.DeSerialize<T>(bRawData);
            }
            catch (Exception aException)
            {
                Console.WriteLine(aException);
                throw;
            }
        }
    }
}
