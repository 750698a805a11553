namespace UniFramework.Utils.Network
{
	/// <summary>
	/// Timing values are in milliseconds.
	/// </summary>
	public class SocketConstant
	{
		#region 基础条件

		#region 定时器配置-ms
		
		//发送消息时间间隔-单位/ms
		public const int INTERVAL_SEND = 200;
		//接收消息时间间隔-单位/ms
		public const int INTERVAL_RECEIVE = 1000;
		
		//-- 500ms主逻辑时间配置
		public const int INTERVAL_MAIN_UPDATE = 500;

		#endregion
		
		
		//读取消息长度
		public const int RECEIVE_LENGTH = 1024;

		//socket配置
		public const int TCP_TIME_OUT = 5000;
		
		#endregion

		#region 报文数据

		public const int CRC_SIZE = 2;
		public const int PACKET_LENGTH_SIZE = 4;
		/// <summary>
		/// Passed to SocketPacketParser as the head size.
		/// </summary>
		public const int PACKET_HEAD_SIZE = 7;
		/// <summary>
		/// cmd+protol 长度
		/// </summary>
		public const long PACKET_MAX_SIZE = 1048560;
		
		#endregion
		
		#region Debug调试模块
		//SOCKET打印日志
		public const bool SOCKET_LOG_ENABLE = false;
		//SOCKET跳过心跳条件
		public const bool SKIP_HEART = true;
		//跳过联赛请求
		public const bool SKIP_LEAGUE = false;
		//跳过地址请求
		public const bool SKIP_ADDRESS_GET = false;
		//跳过地图加载请求
		public const bool SKIP_MAP_LOAD = false;
		//跳过排行请求
		public const bool SKIP_RANK_INFO = false;
		//Socket检测
		public const bool SKIP_SOCKET_TIME_OUT = false;

		#endregion
	}
}
