/*
 * Exercises the framework's HTTP helpers, socket clients and packet parser against real loopback
 * servers running on background tasks. Results come back through the frame loop, so the test
 * thread never waits on a callback directly: Pump runs engine frames until a condition holds or
 * five seconds of wall time pass. The HTTP tests share an echo server that answers with method,
 * path and query, content type and body. The socket tests use ServeOnce, which accepts one client,
 * reads one length-prefixed frame, writes a reply built from it and then stops its listener.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;
using UniFramework.Utils.Network;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 8: UniFramework's HTTP and TCP utilities against servers started here on 127.0.0.1.</summary>
    public class NetworkTests
    {
        /// <summary>
        /// A minimal protobuf message, so socket tests can send and decode a real body; field 1
        /// carries the text compared after the round trip.
        /// </summary>
        [ProtoContract]
        public class PingReq : SocketBaseReq<PingReq>
        {
            [ProtoMember(1)] public string Text;
        }

        /// <summary>Runs frames until done or the wall-time bound passes.</summary>
        private static bool Pump(Func<bool> done, int ms = 5000)
        {
            var clock = Stopwatch.StartNew();
            // Wall time is the bound because replies arrive from other threads; the last done()
            // call sets the result, so a condition met during the final frame still counts.
            while (!done() && clock.ElapsedMilliseconds < ms) { EngineLoop.Frame(); Thread.Sleep(2); }
            return done();
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the OS pick a free port; stopping the listener frees it for
            // HttpListener, or leaves it with no listener for the refused-connection cases.
            var l = Listen();
            int port = Port(l);
            l.Stop();
            return port;
        }

        private static int Port(TcpListener l) => ((IPEndPoint)l.LocalEndpoint).Port;

        /// <summary>Answers "METHOD /path?query content-type body" to everything but /missing (404).</summary>
        private static HttpListener StartHttp(out string url)
        {
            var http = new HttpListener();
            http.Prefixes.Add(url = $"http://127.0.0.1:{FreePort()}/");
            http.Start();
            Task.Run(async () =>
            {
                while (http.IsListening)
                {
                    var ctx = await http.GetContextAsync();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // The four fields are joined by single spaces, so an empty content type and
                    // body leave two trailing spaces, as in the expected "GET /items?id=7  ".
                    var bytes = Encoding.UTF8.GetBytes($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} {ctx.Request.ContentType} {body}");
                    // Only the path /missing gets 404; the echo body is written either way.
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            return http;
        }

        /// <summary>Accepts one client, reads one framed request (4-byte big-endian length, then head and body),
        /// answers reply(request) and waits for the client to close; everything bounded by 5 s.</summary>
        private static Task<byte[]> ServeOnce(TcpListener listener, Func<byte[], byte[]> reply)
        {
            return Task.Run(() =>
            {
                try
                {
                    using var client = listener.AcceptTcpClient();
                    var stream = client.GetStream();
                    // The 5000 ms read timeout keeps the server task from waiting forever on a
                    // client that never sends or closes.
                    stream.ReadTimeout = 5000;
                    var lengthBytes = new byte[4];
                    stream.ReadExactly(lengthBytes);
                    // The prefix counts only the bytes after it, so the buffer holds 4 plus that
                    // count with the prefix copied in, and the returned array equals the whole
                    // frame as sent; a prefix worth 12 gives a 16-byte array.
                    var request = new byte[4 + lengthBytes.DoConvertBitToInt()];
                    lengthBytes.CopyTo(request, 0);
                    stream.ReadExactly(request, 4, request.Length - 4);
                    var answer = reply(request);
                    stream.Write(answer);
                    // This read returns when the client closes, or throws IOException once the
                    // timeout passes, so the task ends in both cases.
                    try { _ = stream.Read(new byte[16]); } catch (IOException) { }
                    return request;
                }
                finally { listener.Stop(); }
            });
        }

        private static TcpListener Listen()
        {
            // TClient hands socket completions to GameTaskUtil from worker threads; the game has it up long before.
            _ = UniFramework.Utils.GameTaskUtil.Instance;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        [Fact]
        public void Http_GetAndPosts_ResponseTextReachesCallbacks()
        {
            Harness.Reset();
            using var http = StartHttp(out string url);
            var texts = new Dictionary<string, string>();
            // Each callback files the decoded text or "fail " plus the code under its key, so a
            // failure shows up in the assertion text rather than as a timeout.
            WebRequestResult Callback(string key) => new WebRequestResult(data => texts[key] = Encoding.UTF8.GetString(data), (c, m) => texts[key] = "fail " + c);

            // The query dictionary is appended after the "?" already in the URL, giving
            // "/items?id=7".
            HttpUtil.Get(url + "items?", Callback("query"), new Dictionary<string, string> { { "id", "7" } }, null);
            HttpUtil.PostJson(url + "json", new { score = 12 }, Callback("json"));
            var form = new WWWForm();
            form.AddField("name", "a b");
            HttpUtil.Post(url + "form", form, Callback("form"));

            Assert.True(Pump(() => texts.Count == 3));
            Assert.Equal("GET /items?id=7  ", texts["query"]);
            Assert.Equal("POST /json application/json {\"score\":12}", texts["json"]);
            // The form encoder writes the space in "a b" as %20.
            Assert.Equal("POST /form application/x-www-form-urlencoded name=a%20b", texts["form"]);
        }

        [Fact]
        public void Http_NotFoundAndRefused_ReachFailCallbacks()
        {
            Harness.Reset();
            using var http = StartHttp(out string url);
            var fails = new Dictionary<string, int>();
            var rerouted = new List<int>();
            HttpUtil.OnGetFailed = (u, h, cb, code, err) => rerouted.Add(code);
            // OnGetFailed is static, so finally clears it and later tests never reach this
            // handler.
            try
            {
                // GetConfig and Post2 report to their own fail callbacks, and a refused connection
                // gives code 0 because no HTTP status came back; plain Get is given no fail
                // callback and its 404 is expected only at OnGetFailed, never at the 200 success
                // path.
                HttpUtil.GetConfig(url + "missing", new WebRequestResult(null, (code, msg) => fails["404"] = code));
                HttpUtil.Post2($"http://127.0.0.1:{FreePort()}/", "{}", new WebRequestResult(null, (code, msg) => fails["refused"] = code));
                HttpUtil.Get(url + "missing", new WebRequestResult(d => rerouted.Add(200), null));

                Assert.True(Pump(() => fails.Count == 2 && rerouted.Count == 1));
                Assert.Equal(404, fails["404"]);
                Assert.Equal(0, fails["refused"]);
                Assert.Equal(new[] { 404 }, rerouted);  // plain Get hands failures to OnGetFailed
            }
            finally { HttpUtil.OnGetFailed = null; }
        }

        [Fact]
        public void SocketClient_SendsCrcFramedMessage_ParsesAndDispatchesReply_Closes()
        {
            Harness.Reset();
            var listener = Listen();
            // The server echoes the request and appends its CRC, as a reply packet carries one.
            var server = ServeOnce(listener, req => req.Concat(CRCHelper.CalcCRCBytes(req)).ToArray());

            // Host and port are given separately here; the wrong-CRC test uses the other
            // constructor, which takes "host:port" as one string.
            var client = new SocketClient(1, "127.0.0.1", Port(listener).ToString(), ProtocolType.Tcp);
            SocketClient.SocketMsgSendData sent = null;
            SocketBaseMsg reply = null;
            bool closed = false;
            // Sending from onConnected makes sure the connection is up first, and sent keeps the
            // pending record whose seq and state are checked later.
            client.onConnected.AddListener(() => sent = client.DoSend(ELSocketModule.COMMON, 5, new PingReq { Text = "ping" }));
            client.onPacketParse.AddListener(msg => reply = msg);
            client.onClose.AddListener(() => closed = true);
            client.DoConnect();

            // The echoed reply keeps command 5 and the request's seq, and the pending request's
            // state is expected to become RESPONSE_SUCCESS once the reply arrives.
            Assert.True(Pump(() => reply != null));
            Assert.Equal(5, reply.bCmd);
            Assert.Equal(sent.seq, reply.seq);
            Assert.Equal("ping", reply.GetMessage<PingReq>().Text);
            Assert.Equal(SocketMsgRequireState.RESPONSE_SUCCESS, sent.state);

            // closed is checked without running frames, so DoClose must raise onClose at once.
            client.DoClose();
            Assert.True(closed);
            Assert.False(client.isConnected);
            // The server's bytes must equal the serialized request exactly.
            Assert.Equal(sent.req.ToByteArray(), server.Result);
        }

        [Fact]
        public void SocketClient_WrongCrcAndRefusedConnection_ReportErrors()
        {
            Harness.Reset();
            var listener = Listen();
            // Flipping every bit of the CRC makes it mismatch, so the client is expected to report
            // error -26 once and never raise onPacketParse.
            ServeOnce(listener, req => req.Concat(CRCHelper.CalcCRCBytes(req).Select(b => (byte)~b)).ToArray());

            var errors = new List<int>();
            bool parsed = false;
            var client = new SocketClient(1, $"127.0.0.1:{Port(listener)}", ProtocolType.Tcp);
            client.onConnected.AddListener(() => client.DoSend(ELSocketModule.COMMON, 1, new PingReq { Text = "x" }));
            client.onPacketParse.AddListener(msg => parsed = true);
            client.onError.AddListener((code, msg) => errors.Add(code));
            client.DoConnect();
            Assert.True(Pump(() => errors.Count > 0));
            Assert.Equal(new[] { -26 }, errors);
            Assert.False(parsed);
            client.DoClose();

            // FreePort's listener is already stopped, so the connect is refused and the error is
            // SocketError.ConnectionRefused as an int.
            var refused = new SocketClient(2, $"127.0.0.1:{FreePort()}", ProtocolType.Tcp);
            int code = 0;
            refused.onError.AddListener((c, m) => code = c);
            refused.DoConnect();
            Assert.True(Pump(() => code != 0));
            Assert.Equal((int)SocketError.ConnectionRefused, code);
            Assert.False(refused.isConnected);
        }

        [Fact]
        public void Parser_PacketSplitAcrossTwoReads_ParsesOnceComplete()
        {
            Harness.Reset();
            // seq 258 needs two bytes, so the check on the parsed seq also covers decoding past
            // one byte.
            var msg = new SocketBaseMsg(ELSocketModule.COMMON, 3, 2, 258, new byte[] { 9, 8, 7 });
            // A packet on the wire is the serialized message followed by its CRC bytes.
            var wire = msg.ToByteArray().Concat(msg.crc).ToArray();
            var buffer = new CircularBuffer();
            var parser = new SocketPacketParser(buffer, SocketConstant.PACKET_HEAD_SIZE, SocketConstant.PACKET_LENGTH_SIZE);

            // With all bytes but the last, DoParse must return false and leave the buffer usable,
            // so the last byte completes the packet; an empty buffer afterwards shows the whole
            // packet, CRC included, was consumed.
            buffer.Write(wire, 0, wire.Length - 1);
            Assert.False(parser.DoParse());
            buffer.Write(wire, wire.Length - 1, 1);
            Assert.True(parser.DoParse());

            Assert.Equal(new byte[] { 9, 8, 7 }, parser.GetBodyBytes());
            Assert.Equal(258, new SocketBaseMsg(parser).seq);
            Assert.Equal(msg.crc, parser.GetCRCBytes());
            Assert.Equal(0, buffer.Length);
        }

        [Fact]
        public void ByteCopy_OneByteAvailable_IsCopied()
        {
            // Each case has a single source byte to copy; the expected results show it copied and
            // any unfilled byte left zero.
            Assert.Equal(new byte[] { 5, 0 }, new byte[] { 1, 5 }.DoByteCopyWithEndian(2, 1));
            Assert.Equal(new byte[] { 5 }, new byte[] { 5 }.DoByteCopyWithEndian(1, 0, BitEndian.Little));
        }

        [Fact]
        public void WebRequestResult_SuccessWithNullData_RunsListenersAndIsDone()
        {
            byte[] data = { 1 };
            bool completed = false;
            // A null payload still counts as success: the listener gets null, the completion
            // callback runs, and isDone and success both become true.
            var result = new WebRequestResult(d => data = d, null, () => completed = true);
            result.OnSuccess(null);
            Assert.Null(data);
            Assert.True(completed);
            Assert.True(result.isDone && result.success);
        }

        [Fact]
        public void TClient_ConnectSendReceiveClose()
        {
            Harness.Reset();
            var listener = Listen();
            // A reversed frame is no valid packet, which suits TClient, since it only buffers raw
            // bytes.
            var server = ServeOnce(listener, req => req.Reverse().ToArray());

            var client = new TClient(1, "127.0.0.1", Port(listener).ToString());
            var request = new SocketBaseMsg(ELSocketModule.COMMON, 2, 1, 1, new byte[] { 1, 2, 3 }).ToByteArray();
            bool closed = false;
            byte[] read = null;
            client.onConnected.AddListener(() => client.DoSend(request));
            client.onMessage.AddListener(() => read = client.DoRead());
            client.onClose.AddListener(() => closed = true);
            client.DoConnect();

            // The receive buffer still holds the reply after DoRead ran in onMessage, so DoRead
            // returns the bytes without consuming them, and reading the buffer yields them a
            // second time.
            Assert.True(Pump(() => client.receiveBuffer.Length == request.Length));
            Assert.Equal(request.Reverse(), read);
            var received = new byte[request.Length];
            client.receiveBuffer.Read(received, 0, received.Length);
            Assert.Equal(request.Reverse(), received);

            client.DoClose();
            Assert.True(closed);
            Assert.False(client.isConnected);
            Assert.Equal(request, server.Result);
        }
    }
}
