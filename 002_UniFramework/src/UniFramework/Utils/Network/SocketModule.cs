/*
 * Declares networking enums and the socket client and web-request callback interfaces. Message
 * kinds are powers of two (1, 2, 4, 8, 16), so they can be combined bitwise. The packet parser has
 * a size stage and a body stage, and a request moves from idle through require to a success or
 * failure response.
 */
using System.Net.Sockets;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace UniFramework.Utils.Network
{
    public enum ELSocketModule
    {
        COMMON,
    }

    public enum SocketMsgType
    {
        CLIENT_REQUIRE = 1,
        SERVER_RESPONSE = 2,
        SERVER_REQUIRE = 4,
        CLIENT_RESPONSE = 8,
        ERROR = 16
    }

    public enum PacketParserState
    {
        PacketSize,
        PacketBody,
    }


	public enum SocketMsgRequireState
	{
		IDLE = 0,
		REQUIRE = 1,
		RESPONSE_SUCCESS = 2,
		RESPONSE_FAILED = 3,
	}

    public interface ISocketClient
    {
        void DoConnect();

        void DoClose();

        void DoSend(byte[] bytes);
    }

	public interface IWebRequestCallback
	{
		void OnSuccess(byte[] msg);
		void OnFail(int code, string msg);
	}
}
