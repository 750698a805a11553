/*
 * Protobuf message with no fields of its own; it passes itself as T, so SocketBaseReq serializes
 * the instance directly.
 */
namespace UniFramework.Utils.Network
{
    public class ForwardBaseMsg : SocketBaseReq<ForwardBaseMsg>
    {
    }
}
