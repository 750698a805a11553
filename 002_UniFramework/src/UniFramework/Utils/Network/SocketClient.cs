/*
 * Wraps an inner transport client, chosen by protocol with only TCP supported, and adds a
 * request/response layer on top of it. Outgoing messages get a sequence id and are kept in a
 * pending map until a response with the same seq arrives, a timeout hits, or the connection
 * closes. Incoming bytes land in the inner client's receive buffer, and a packet parser drains
 * them into messages that are CRC-checked, matched against the pending map and then published. A
 * repeating update task runs only while connected and drives the timeout scan.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine.Events;

namespace UniFramework.Utils.Network
{
	public class SocketClient : SocketClientBase
	{
		#region 底层Socket

		/// <summary>
		/// Inner transport that does the real socket work; connection state, send state and the
		/// receive buffer are all read through it.
		/// </summary>
		private readonly SocketClientBase m_Client;
		private SocketPacketParser m_Parser;

		private CircularBuffer receiveBuffer => m_Client.receiveBuffer;
		public override bool isSending => m_Client.isSending;

		public override bool isConnected => m_Client.isConnected;

		#endregion

		#region 事件回调

		/// <summary>
		/// Raised once for each packet that passes the CRC check, whether or not it matches a
		/// pending request.
		/// </summary>
		public readonly UnityEvent<SocketBaseMsg> onPacketParse = new UnityEvent<SocketBaseMsg>();

		#endregion

		#region 发送计数

		private int m_UpdateTaskId;
		private int m_SeqId;

		/// <summary>
		/// Requests waiting for a reply, keyed by sequence id; filled on send and emptied on reply,
		/// timeout or close.
		/// </summary>
		private readonly Dictionary<int, SocketMsgSendData> m_NetMsgOutTimeCheckDict = new Dictionary<int, SocketMsgSendData>();

		#endregion

		#region Constructor

		public SocketClient(long id, string url, ProtocolType type) : base(id, url)
		{
			switch (type)
			{
				case ProtocolType.Tcp:
				{
					m_Client = new TClient(id, url);
					break;
				}
				default:
					throw new Exception($"不支持的协议类型：{type}");
			}

			// Must run after m_Client is assigned, since the parser and the listeners both use it.
			DoInit();
		}

		public SocketClient(long id, string host, string port, ProtocolType type) : base(id, host, port)
		{
			switch (type)
			{
				case ProtocolType.Tcp:
				{
					m_Client = new TClient(id, host, port);
					break;
				}
				default:
					throw new Exception($"不支持的协议类型：{type}");
			}

			DoInit();
		}

		/// <summary>
		/// 参数初始化&&回调监听
		/// </summary>
		private void DoInit()
		{
			//创建解析器
			m_Parser = new SocketPacketParser(receiveBuffer, SocketConstant.PACKET_HEAD_SIZE, SocketConstant.PACKET_LENGTH_SIZE);

			//监听回调函数
			m_Client.onConnected.AddListener(OnConnected);
			m_Client.onClose.AddListener(OnClose);
			m_Client.onMessage.AddListener(OnMessage);
			m_Client.onError.AddListener(OnError);
		}

		#endregion

		#region 函数接口

		public override void DoConnect()
		{
			//防多次重连
			if (isConnected) return;
			m_Client.DoConnect();
		}

		public override void DoClose() =>
			m_Client.DoClose();

		/// <summary>
		/// 发送二进制字节流
		/// </summary>
		public override void DoSend(byte[] bytes) => 
			m_Client.DoSend(bytes);

		public override byte[] DoRead() =>
			m_Client.DoRead();

		/// <summary>
		/// 回收Obj->资源
		/// </summary>
		public override void Dispose()
		{
			m_Client.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// 启动更新任务
		/// </summary>
		private void DoStartUpdateTask()
		{
			// Deleting any running task first keeps repeated connects from stacking several update
			// tasks.
			DoStopUpdateTask();
			m_UpdateTaskId = GameTaskUtil.AddTask(DoUpdate, SocketConstant.INTERVAL_MAIN_UPDATE, -1, PeTimeEnum.MILLISECOND);
		}
		
		/// <summary>
		/// 关闭更新任务
		/// </summary>
		private void DoStopUpdateTask()
		{
			GameTaskUtil.DeleteTask(m_UpdateTaskId);
			m_UpdateTaskId = -1;
		}
		
		private void DoUpdate()
		{
			DoCheckMsgTimeOut();
		}
		#endregion

		#region 回调函数

		/// <summary>
		/// 连接成功
		/// </summary>
		private void OnConnected()
		{
			onConnected.Invoke();
			DoStartUpdateTask();
		}

		/// <summary>
		/// 关闭连接
		/// </summary>
		private void OnClose()
		{
			// Pending requests are marked failed and dropped before onClose fires, so listeners
			// already see their final state.
			DoDisableAllSendData();
			DoStopUpdateTask();
			onClose.Invoke();
		}

		/// <summary>
		/// 报错
		/// </summary>
		private void OnError(int code, string msg = "")
		{
			onError.Invoke(code, msg);
		}

		/// <summary>
		/// 收到消息
		/// </summary>
		private void OnMessage()
		{
			// Keeps parsing until DoParse reports no complete packet, so one receive can yield
			// several messages; any exception, including the one rethrown by OnPacketRead, raises
			// 102010 and stops the loop.
			onMessage.Invoke();
			
			//解析
			while (true)
			{
				try
				{
					// 收完消息
					if (m_Parser.DoParse() == false) break;
					OnPacketRead(m_Parser);
				}
				catch (Exception e)
				{
					Console.WriteLine($"ip: {address} ==> {e}");
					OnError(102010);
					break;
				}
			}
			
		}

		#endregion

		
		#region 发送消息-上行方向

		public long LastSendTimeMs { get; private set; }


		/// <summary>
		/// 生成seqid
		/// </summary>
		private int GenSeqId()
		{
			// Skips int.MaxValue by wrapping to 0, so ids run 1 up to MaxValue-1 and then 0; an id
			// still pending when reused makes Dictionary.Add throw.
			m_SeqId++;
			if (m_SeqId == int.MaxValue)
				m_SeqId = 0;
			return m_SeqId;
		}

		private const byte kReqState = 1;

		public SocketMsgSendData DoSend<T>(ELSocketModule module, int cmd, T obj = null)
			where T : SocketBaseReq<T>
		{
			int seqId = GenSeqId(); //发送消息-计数

			// A null body is sent as an empty payload; kReqState is written as the request state
			// byte.
			byte[] data = obj == null ? Array.Empty<byte>() : obj.ToByteArray(); //序列化消息
			var baseMsg = new SocketBaseMsg(module, cmd, kReqState, seqId, data);

			return DoSend(baseMsg);
		}

		public SocketMsgSendData DoSend(SocketBaseMsg req)
		{
			//----机制: 限制有序，立马执行
			LastSendTimeMs = GetCurrentTimeMs(); //上次发送时间

			var sendData = DoAddSendData(req);

			// bc: TPacket -> 数据格式 ->客户端本地发送消息列表
			var reqBytes = req.ToByteArray(true); //消息完成格式序列化

			// Marked as awaiting a reply before the bytes go out, so the state is already set when
			// the call returns.
			sendData.state = SocketMsgRequireState.REQUIRE;

			m_Client.DoSend(reqBytes);
			return sendData;
		}
		#endregion

		#region 接收消息-下行方向
		
		
		//处理收到的消息
		private void OnPacketRead(SocketPacket packet)
		{
			SocketBaseMsg resp;

			//数据解析
			try
			{
				resp = new SocketBaseMsg(packet);
				// On a CRC mismatch the packet is dropped without touching the pending map, so its
				// request can still time out.
				if (!packet.GetCRCBytes().AsSpan().SequenceEqual(resp.crc))
				{
					OnError(-26, "CRC校验不合法");
					return;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine($"Dev ===> DoReceive Error" + e);
				OnError(-24,"服务器消息解析错误");
				// Rethrown so that OnMessage stops parsing the rest of the buffer.
				throw;
			}
			
			DoReceiveSendData(resp);
			onPacketParse.Invoke(resp);
		}
		#endregion

		#region 数据存储

		/// <summary>
		/// 等待结果的消息
		/// </summary>
		public class SocketMsgSendData
		{
			public long time; //当前发送时间
			public int seq; //当前消息的序号
			public SocketBaseMsg req; //当前发送的消息对象
			/// <summary>
			/// REQUIRE after sending, RESPONSE_SUCCESS when a reply with the same seq arrives,
			/// RESPONSE_FAILED on timeout or close; callers keep the returned object to watch this.
			/// </summary>
			public SocketMsgRequireState state;
		}

		private void DoReceiveSendData(SocketBaseMsg resp)
		{
			//根据 Resp 信息来判断如何处理数据
			var sendData = DoRemoveSendData(resp);
			// A response whose seq is not pending, such as a late reply after a timeout, changes
			// no state.
			if (sendData == null)
				return;

			sendData.state = SocketMsgRequireState.RESPONSE_SUCCESS;
		}

		/// <summary>
		/// 清除所有未获取到数据的消息
		/// </summary>
		private void DoDisableAllSendData()
		{
			foreach (var kv in m_NetMsgOutTimeCheckDict)
			{
				kv.Value.state = SocketMsgRequireState.RESPONSE_FAILED;
			}
			m_NetMsgOutTimeCheckDict.Clear();
		}

		private void DoDisableSendData(SocketBaseMsg resp)
		{
			var sendData = DoRemoveSendData(resp);
			if (sendData == null)
				return;

			sendData.state = SocketMsgRequireState.RESPONSE_FAILED;
		}

		#endregion

		#region 消息本地缓存

		/// <summary>
		/// 缓存发送消息 
		/// </summary>
		private SocketMsgSendData DoAddSendData(SocketBaseMsg req)
		{
			var sendData = new SocketMsgSendData()
			{
				time = LastSendTimeMs,
				seq = req.GetSeqInt(),
				req = req,
			};
			m_NetMsgOutTimeCheckDict.Add(sendData.seq, sendData);
			return sendData;
		}

		/// <summary>
		/// 获取消息并删除
		/// </summary>
		private SocketMsgSendData DoRemoveSendData(SocketBaseMsg resp)
		{
			int seq = resp.GetSeqInt();

			//缓存列表中存在返回序列seq
			SocketMsgSendData sendData = null;
			if (m_NetMsgOutTimeCheckDict.ContainsKey(seq))
			{
				sendData = m_NetMsgOutTimeCheckDict[seq];
				m_NetMsgOutTimeCheckDict.Remove(seq);
			}

			return sendData;
		}

		/// <summary>
		/// 消息接口回复超时
		/// </summary>
		private void DoCheckMsgTimeOut()
		{
			if (m_NetMsgOutTimeCheckDict.IsNullOrEmpty())
				return;

			//消息发送时间差
			long nNowTime = GetCurrentTimeMs();
			int nMsgOutTime = GetMsgOutTime();
			SocketMsgSendData timedOutData = null;

			// Example: with a 5000 ms limit, a request sent at 1000 fails at a scan at 6000 or
			// later. Returning right after Remove means at most one request times out per 500 ms
			// tick, and the enumeration never goes on after the dictionary has changed.
			foreach (var kv in m_NetMsgOutTimeCheckDict)
			{
				if (kv.Value != null)
				{
					long nDeltaTime = nNowTime - kv.Value.time;
					if (nDeltaTime >= nMsgOutTime)
					{
						kv.Value.state = SocketMsgRequireState.RESPONSE_FAILED;
						//删除消息
						timedOutData = kv.Value;
						m_NetMsgOutTimeCheckDict.Remove(kv.Key);
						OnMsgTimeOut(timedOutData);
						return;
					}
				}
			}
		}

		/// <summary>
		/// 消息回复超时-通知上层处理接口
		/// </summary>
		private void OnMsgTimeOut(SocketMsgSendData data)
		{
			//服务器没有返回该请求的回复
			SocketBaseMsg req = data.req;
			Console.WriteLine("OnMsgTimeOut = " + (int)req.module + ", " + req.bCmd);
			OnError(-25, "发送消息后等待回复超时");
		}
		#endregion
		
		/// <summary>
		/// 消息超时
		/// </summary>
		private int GetMsgOutTime()
		{
			return SocketConstant.TCP_TIME_OUT;
		}

		/// <summary>
		/// 获取当前时间
		/// </summary>
		private long GetCurrentTimeMs()
		{
			// The local time goes through DateTimeOffset so the result is Unix epoch milliseconds.
			return new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();
		}
	}
}
