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
            return null;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public static T DeSerialize<T>(byte[] msg)
        {
            return default(T);
        }
    }
}
