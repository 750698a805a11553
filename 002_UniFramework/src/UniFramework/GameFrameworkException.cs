/*
 * Framework exception type with the four standard constructors, including the protected one that
 * [Serializable] exceptions use when they are deserialized.
 */
using System;
using System.Runtime.Serialization;


namespace UniFramework
{
    /// <summary>
    /// 游戏框架异常
    /// </summary>
    [Serializable]
    public class GameFrameworkException : Exception
    {
        public GameFrameworkException()
        {
        }

        public GameFrameworkException(string message) : base(message)
        {
        }

        public GameFrameworkException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected GameFrameworkException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
