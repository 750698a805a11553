/*
 * TCP client built on SocketAsyncEventArgs. DoConnect starts an asynchronous connect, and on
 * success OnConnected resets both buffers and starts a send thread and a receive thread. Each
 * thread polls with a fixed sleep and posts at most one SendAsync or ReceiveAsync at a time,
 * guarded by isSending and isReceiving, working directly on CircularBuffer chunks. Each completion
 * goes through OnComplete to GameTaskUtil.RunInMainThread, whose handlers advance the buffers,
 * clear the guard flags and raise the base events. DoClose shuts the socket, and OnClose nulls it,
 * which ends both loops before they are joined.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace UniFramework.Utils.Network
{
    public class TClient : SocketClientBase
    {
        private Thread threadSend;
        private Thread threadReceive;
        private Socket socket;

        /// <summary>
        /// 远程地
        /// </summary>
        private IPEndPoint ipEndPoint;

        // 缓存这3个消息可生成带缓存参数的SocketAsyncEventArgs，避免发送消息产生过多垃圾
        private readonly SocketAsyncEventArgs connectedArgs = new ();
        /// <summary>
        /// Each args object can carry one pending operation at a time, which SocketAsyncEventArgs
        /// requires; the isReceiving and isSending flags keep a second receive or send from being
        /// posted on it.
        /// </summary>
        private readonly SocketAsyncEventArgs receiveArgs = new ();
        private readonly SocketAsyncEventArgs sendArgs = new ();

        public TClient(long id, string url) : base(id, url)
        {
            connectedArgs.Completed += OnComplete;
            sendArgs.Completed += OnComplete;
            receiveArgs.Completed += OnComplete;
            // A malformed address makes ToIPEndPoint throw here, so construction fails instead of
            // the later connect.
            ipEndPoint = NetworkUtil.ToIPEndPoint(this.address);
        }
        public TClient(long id, string host, string port) : base(id, host, port)
        {
            connectedArgs.Completed += OnComplete;
            sendArgs.Completed += OnComplete;
            receiveArgs.Completed += OnComplete;
            ipEndPoint = NetworkUtil.ToIPEndPoint(this.address);
        }

        private void OnComplete(object sender, SocketAsyncEventArgs e)
        {
            // All three args share this handler, so LastOperation picks the branch; other
            // operation kinds are ignored.
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Connect:
                    GameTaskUtil.RunInMainThread(() => { HandleConnected(e); });
                    break;
                case SocketAsyncOperation.Receive:
                    GameTaskUtil.RunInMainThread(() => { HandleReceive(e); });
                    break;
                case SocketAsyncOperation.Send:
                    GameTaskUtil.RunInMainThread(() => { HandleSend(e); });
                    break;
            }
        }

        /// <summary>
        /// 连接远程地址
        /// </summary>
        public override void DoConnect()
        {
            if (ipEndPoint == null)
            {
                OnError(-21, "");
                return;
            }

            // Send and receive timeouts come from the overridable base methods; NoDelay turns off
            // Nagle batching, so small packets leave at once.
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                SendTimeout = GetSendTimeOut(),
                ReceiveTimeout = GetReceiveTimeOut(),
                NoDelay = true
            };

            if (socket == null)
            {
                OnError(-22, "");
                return;
            }

            // 设置远端地址
            receiveArgs.RemoteEndPoint = ipEndPoint;
            sendArgs.RemoteEndPoint = ipEndPoint;
            connectedArgs.RemoteEndPoint = ipEndPoint;
            if (!socket.ConnectAsync(connectedArgs)) OnComplete(socket, connectedArgs); // false: done at once, Completed is not raised
        }

        private void HandleConnected(object obj)
        {
            try
            {
                if (!(obj is SocketAsyncEventArgs e))
                {
                    return;
                }

                if (e.SocketError == SocketError.Success)
                {
                    e.RemoteEndPoint = null;
                    OnConnected();
                }
                else
                {
                    // A failed connect reports the SocketError value as the code and its name as
                    // the message.
                    OnError((int)e.SocketError, e.SocketError.ToString());
                }

            }
            catch (Exception aException)
            {
                OnError(aException.HResult, aException.Message);
            }
        }

        private void OnConnected()
        {
            // isConnected must be set before the threads start, since both loops post operations
            // only while it is true; resetting the buffers first drops leftovers from an earlier
            // connection.
            isConnected = true;
            receiveBuffer.DoReset();
            sendBuffer.DoReset();

            onConnected.Invoke();

            DoStartSendTask();
            DoStartReceiveTask();
        }
        public override void DoClose()
        {
            if (!isConnected)
            {
                return;
            }

            try
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch (Exception aException)
            {
                Console.WriteLine(aException);
                // Even when Shutdown or Close throws and the exception is rethrown, the finally
                // block still runs OnClose, so the client's state is reset.
                throw;
            }
            finally
            {
                OnClose();
            }
        }

        private void OnClose()
        {
            // Nulling socket first is what ends both thread loops, so the Join calls below can
            // return.
            socket = null;
            isConnected = false;
            isSending = false;

            DoStopSendTask();
            DoStopReceiveTask();

            onClose.Invoke();
        }

        private void DoStartReceiveTask()
        {
            DoStopReceiveTask();
            threadReceive = new Thread(DoReceive);
            threadReceive.Start();
        }

        private void DoStopReceiveTask()
        {
            threadReceive?.Join();
            threadReceive = null;
        }

        private void DoReceive()
        {
            while (this.socket != null)
            {
                if (isConnected)
                {
                    try
                    {
                        if (!this.isReceiving)
                        {
                            this.isReceiving = true;
                            // Receives go into the free tail of the last chunk: with ChunkSize
                            // 8192 and LastIndex 8000, at most 192 bytes are requested.
                            int lastLength = this.receiveBuffer.ChunkSize - this.receiveBuffer.LastIndex;
                            this.receiveArgs.SetBuffer(this.receiveBuffer.Last, this.receiveBuffer.LastIndex, lastLength);
                            if (!this.socket.ReceiveAsync(receiveArgs)) OnComplete(this.socket, receiveArgs);
                        }
                    }
                    catch (Exception aException)
                    {
                        // The catch sits inside the loop, so the receive thread keeps running;
                        // OnError then runs on this worker thread, not through RunInMainThread.
                        Console.WriteLine(aException.StackTrace);
                        OnError(aException.HResult, aException.ToString());
                    }
                }

                Thread.Sleep(SocketConstant.INTERVAL_RECEIVE); //  加个延时 不然编辑器会卡死

            }
        }

        private void HandleReceive(SocketAsyncEventArgs e)
        {
            if (!isConnected)
            {
                return;
            }

            // On an error isReceiving stays true, so the receive loop posts no further receive on
            // this connection.
            if (e.SocketError != SocketError.Success)
            {
                OnError((int)e.SocketError, e.SocketError.ToString());
                return;
            }
            HandleReceive(e.BytesTransferred);
        }

        private void HandleReceive(int byteChange)
        {
            // Zero bytes from a TCP receive means the peer closed its side; this is reported as
            // error 102008, and again isReceiving stays true.
            if (byteChange == 0)
            {
                OnError(102008, "");
                return;
            }

            this.isReceiving = false;

            // The buffer is advanced before onMessage is raised, so listeners see the new bytes in
            // receiveBuffer.
            this.receiveBuffer.RefreshLast(byteChange);
            onMessage.Invoke();
        }

        public override byte[] DoRead()
        {
            // Copies only the bytes of the latest completed receive, straight from the args
            // buffer, whatever has been read from receiveBuffer.
            byte[] result = new byte[receiveArgs.BytesTransferred];
            Array.Copy(receiveArgs.Buffer, receiveArgs.Offset, result, 0, result.Length);
            return result;
        }
        public override void DoSend(byte[] bytes)
        {
            if (!isConnected)
            {
                return;
            }

            // Only queues the bytes for the send thread; data passed while disconnected is
            // dropped.
            sendBuffer.Write(bytes, 0, bytes.Length);
        }
        private void DoStartSendTask()
        {
            threadSend = new Thread(DoSend);
            threadSend.Start();
        }

        private void DoStopSendTask()
        {
            threadSend?.Join();
            threadSend = null;
        }
        private void DoSend()
        {
            try
            {
                // The try wraps the whole loop, so any exception ends the send thread, unlike the
                // receive thread.
                while (this.socket != null)
                {
                    if (isConnected)
                    {
                        if (this.sendBuffer.Length == 0)
                        {
                            this.isSending = false;
                        }
                        else
                        {
                            if (!this.isSending)
                            {
                                this.isSending = true;
                                // A send never crosses a chunk boundary: with ChunkSize 8192,
                                // FirstIndex 8000 and 500 bytes queued, 192 go now and the other
                                // 308 go on a later pass after RefreshFirst.
                                int sendSize = this.sendBuffer.ChunkSize - this.sendBuffer.FirstIndex;
                                if (sendSize > this.sendBuffer.Length)
                                {
                                    sendSize = (int)this.sendBuffer.Length;
                                }
                                int start = this.sendBuffer.FirstIndex;
                                this.sendArgs.SetBuffer(this.sendBuffer.First, start, sendSize);
                                if (!this.socket.SendAsync(sendArgs)) OnComplete(this.socket, sendArgs);
                            }
                        }
                    }
                    Thread.Sleep(SocketConstant.INTERVAL_SEND);  // 加个延时 不然编辑器会卡死
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                OnError(e.HResult, e.ToString());
            }
        }

        private void HandleSend(object obj)
        {
            // isSending is cleared before any check, so after a failed send the unsent bytes stay
            // in sendBuffer and the loop posts them again.
            this.isSending = false;

            if (this.socket == null)
            {
                return;
            }

            if (!(obj is SocketAsyncEventArgs e))
            {
                return;
            }

            if (e.SocketError != SocketError.Success)
            {
                OnError((int)e.SocketError, e.SocketError.ToString());
                return;
            }

            if (e.BytesTransferred == 0)
            {
                OnError(102008, "");
                return;
            }

            // Passes only the count actually sent, so after a partial send the rest is left for a
            // later pass.
            this.sendBuffer.RefreshFirst(e.BytesTransferred);
        }

        private void OnError(int code, string msg = "")
        {
            // Callers include the worker threads, so onError listeners can run off the main
            // thread.
            Console.WriteLine(string.Format("Socket Error: ErrorCode = {0}, Error Message = {1}.", code, msg));
            onError.Invoke(code, msg);
        }
    }
}
