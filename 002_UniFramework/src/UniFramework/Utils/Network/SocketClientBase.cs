/*
 * Abstract client socket that holds an id and address, connection flags, UnityEvents for connect,
 * close, incoming data and errors, and a send and a receive CircularBuffer. Subclasses implement
 * DoConnect, DoClose, DoSend and DoRead; TClient queues outgoing bytes in sendBuffer, fills
 * receiveBuffer and raises onMessage. Dispose closes a live connection first, then frees both
 * buffers and drops every listener.
 */
using System;
using UnityEngine.Events;

namespace UniFramework.Utils.Network
{
    /// <summary>
    /// TCP 或 WebSocket 客户端-socket抽象类
    /// </summary>
    public abstract class SocketClientBase : ISocketClient, IDisposable
    {
        public readonly long id;

        public virtual bool isConnected { get; protected set; }

        public virtual bool isSending { get; protected set; }

        public virtual bool isReceiving { get; protected set; }

        protected readonly string address;
        public readonly UnityEvent onConnected = new();
        public readonly UnityEvent onClose = new();
        /// <summary>
        /// Carries no payload, so listeners have to take the new bytes from receiveBuffer.
        /// </summary>
        public readonly UnityEvent onMessage = new();
        public readonly UnityEvent<int, string> onError = new();

        /// <summary>
        /// 发送消息缓冲
        /// </summary>
        protected readonly CircularBuffer sendBuffer = new();
        /// <summary>
        /// 接收消息缓冲
        /// </summary>
        public readonly CircularBuffer receiveBuffer = new();

        public SocketClientBase(long id, string url)
        {
            this.id = id;
            this.address = url;
        }
        public SocketClientBase(long id, string host, string port)
        {
            this.id = id;
            // Builds the "host:port" form that TClient later splits with NetworkUtil.ToIPEndPoint.
            this.address = $"{host}:{port}";
        }

        /// <summary>
        /// 连接超时时间
        /// </summary>
        /// <returns>Time (in milliseconds). 3000 ms is by default</returns>
        protected virtual int GetConnectTimeOut()
        {
            return 3000;
        }
        /// <summary>
        /// 发送超时时间
        /// </summary>
        /// <returns>Time (in milliseconds). 3000 ms is by default</returns>
        protected virtual int GetSendTimeOut()
        {
            return 3000;
        }
        /// <summary>
        /// 接收超时时间
        /// </summary>
        /// <returns>Time (in milliseconds). 3000 ms is by default</returns>
        protected virtual int GetReceiveTimeOut()
        {
            return 3000;
        }

        public virtual void Dispose()
        {
            // Closing runs before OnDispose, so in TClient the onClose listeners still fire before
            // they are removed.
            if (isConnected)
            {
                DoClose();
            }

            OnDispose();
        }

        public abstract void DoConnect();

        public abstract void DoClose();

        public abstract void DoSend(byte[] bytes);

        public abstract byte[] DoRead();

        protected virtual void OnDispose()
        {
            sendBuffer?.Dispose();
            receiveBuffer?.Dispose();

            onClose.RemoveAllListeners();
            onConnected.RemoveAllListeners();
            onMessage.RemoveAllListeners();
            onError.RemoveAllListeners();
        }
    }
}
