/*
 * Record of one sent request: its sequence number, time, message and require state.
 */
namespace UniFramework.Utils.Network
{
    public class SocketMsgSendData
    {
        public int seq;
        public long time;
        public SocketBaseMsg req;
        public SocketMsgRequireState state;
    }
}
