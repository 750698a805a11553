/*
 * Static helpers for the socket code that turn "ip:port" text into an IPEndPoint, copy or reverse
 * byte ranges, splice byte arrays, and convert 32-bit integers to and from four bytes.
 * SocketBaseMsg uses the integer conversions for its sequence and length fields and DoReplace to
 * lay out its wire bytes, while TClient uses the address parsing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace UniFramework.Utils.Network
{
    public static class NetworkUtil
    {
        public static IPEndPoint ToIPEndPoint(string host, int port)
        {
            // IPAddress.Parse accepts only literal addresses, not host names, and throws
            // FormatException for anything else.
            return new IPEndPoint(IPAddress.Parse(host), port);
        }

        public static IPEndPoint ToIPEndPoint(string address)
        {
            int index = address.LastIndexOf(':');
            string ip;
            ip = address.Substring(0, index);
            int port = int.Parse(address.Substring(index + 1));
            return ToIPEndPoint(ip, port);
        }

        /// <summary>
        /// 获取byte[]网络字节序列数组 大小端转换
        /// </summary>
        public static byte[] DoByteCopyWithEndian(this IReadOnlyList<byte> buffer, int length, int start = 0, BitEndian endian = BitEndian.Big)
        {
            byte[] resultData = new byte[length];
            // The range is clamped to the buffer end: with a 6-byte buffer, start 3 and length 4,
            // end becomes 5, so only 3 bytes are copied and the last result byte stays 0.
            int end = start + length - 1;
            if (end >= buffer.Count)
            {
                end = buffer.Count - 1;
            }
            int lengthTemp = end - start + 1;
            // A zero length or a start past the end makes end < start, and the zero-filled array
            // of the requested size is returned.
            if (end < start)
            {
                return resultData;
            }

            if (endian == BitEndian.Big)
            {
                for (int i = 0; i < lengthTemp; i++)
                {
                    resultData[i] = buffer[start + i];
                }
            }
            else
            {
                // Little-endian copies the same range back to front, so bytes {1,2,3,4} come out
                // as {4,3,2,1}.
                for (int i = 0; i < lengthTemp; i++)
                {
                    resultData[i] = buffer[end - i];
                }
            }
            return resultData;
        }

        /// <summary>
        /// 从低向高拼接byte[] 
        /// </summary>
        public static byte[] Combine(this byte[] bytes1, byte[] bytes2, int offset = 0)
        {
            // When either side is empty, the other array is returned as it is, without the offset
            // padding.
            if (bytes1 == null || bytes1.Length == 0)
            {
                return bytes2;
            }
            if (bytes2 == null || bytes2.Length == 0)
            {
                return bytes1;
            }
            // The first offset bytes stay zero: Combine({1,2}, {3}, 1) gives {0,1,2,3}.
            byte[] bytes3 = new byte[offset + bytes1.Length + bytes2.Length];
            bytes1.CopyTo(bytes3, offset);
            bytes2.CopyTo(bytes3, offset + bytes1.Length);
            return bytes3;
        }

        /// <summary>
        /// 替换-指定数组位置后面字节
        /// </summary>
        /// <param name="bytes">原数组</param>
        /// <param name="bytesAdd">替换后数组</param>
        /// <param name="offset">偏移</param>
        public static void DoReplace(this byte[] bytes, byte[] bytesAdd, int offset = 0)
        {
            if (bytesAdd == null || bytesAdd.Length == 0)
            {
                return;
            }

            for (int i = 0; i < bytesAdd.Length; i++)
            {
                // Bytes that would land past the end of the target are dropped instead of
                // throwing.
                if (offset + i >= bytes.Length)
                {
                    break;
                }
                bytes[offset + i] = bytesAdd[i];
            }
        }

        /// <summary>
        /// 把数字转为byte[]
        /// </summary>
        /// <param name="num"></param>
        /// <param name="endian"></param>
        public static byte[] DoConvertIntToBit(int num, BitEndian endian = BitEndian.Big)
        {
            // Big-endian puts the most significant byte first, so 258 becomes {0,0,1,2}; the other
            // branch uses BitConverter, which follows the machine's byte order.
            return endian == BitEndian.Big ? new byte[] { (byte)((num & 0xFF000000) >> 24), (byte)((num & 0x00FF0000) >> 16), (byte)((num & 0x0000FF00) >> 8), (byte)((num & 0x000000FF) >> 0) } : BitConverter.GetBytes(num);
        }
        /// <summary>
        /// 把byte[4]转为数字
        /// </summary>
        public static int DoConvertBitToInt(this byte[] bytes, int startIndex = 0, BitEndian endian = BitEndian.Big)
        {
            if (endian == BitEndian.Big)
            {
                // Needs four bytes from startIndex; {0,0,1,2} reads back as 258, and a set top bit
                // gives a negative value, as {0xFF,0xFF,0xFF,0xFF} gives -1.
                return ((bytes[startIndex + 0] & 0xFF) << 24) | ((bytes[startIndex + 1] & 0xFF) << 16) | ((bytes[startIndex + 2] & 0xFF) << 8) | ((bytes[startIndex + 3] & 0xFF) << 0);
            }
            return BitConverter.ToInt32(bytes, startIndex);
        }
    }
}
