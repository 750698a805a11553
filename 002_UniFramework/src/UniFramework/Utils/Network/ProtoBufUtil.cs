/*
 * Wraps protobuf-net's Serializer so that message objects and byte arrays are converted through a
 * MemoryStream; SocketBaseReq, SocketBaseResp and SocketBaseMsg.GetMessage go through it.
 */
using System.IO;
using UnityEngine;

namespace UniFramework.Utils.Network
{
    /// <summary>
    /// Protobuf工具类
    /// </summary>
    public class ProtoBufUtil
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public static byte[] Serialize<T>(T model)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, model);
                // ToArray copies only the written bytes, so the result's length equals the
                // serialized size.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public static T DeSerialize<T>(byte[] msg)
        {
            using (var stream = new MemoryStream(msg))
            {
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
        }
    }
}
