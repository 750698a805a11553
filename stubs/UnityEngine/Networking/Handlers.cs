// Stand-in for Unity's download/upload handlers (UnityEngine.Networking): DownloadHandler(Buffer), DownloadHandlerTexture, UploadHandler(Raw), UnityWebRequestTexture.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public byte[] data => received;
        public string text => received == null ? null : Encoding.UTF8.GetString(received);
        public bool isDone { get; private set; }
        public string error { get; protected set; }

        internal void Receive(byte[] body) => received = body;

        /// <summary>Processes the received bytes; false on a processing error.</summary>
        internal bool Complete()
        {
            isDone = true;
            return Process(received ?? new byte[0]);
        }

        protected virtual bool Process(byte[] body) => true;

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Keeps the downloaded image as a texture of its size (PNG/JPEG headers read); pixels stay blank as there is no image decoder.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored here; in Unity it decides whether the texture's pixels can
        /// be read from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        protected override bool Process(byte[] body)
        {
            if (!ImageSize(body, out int w, out int h)) { error = "Failed to decode image data"; return false; }
            texture = new Texture2D(w, h);
            return true;
        }

        /// <summary>
        /// Gives null when the handler is of another type or the texture was never built; Unity
        /// throws on a request that has not finished.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;

        private static bool ImageSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return w > 0 && h > 0;
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    byte marker = b[i + 1];
                    int len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (b[i + 5] << 8) | b[i + 6];
                        w = (b[i + 7] << 8) | b[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        /// <summary>
        /// nonReadable is ignored in this stub, while Unity uses it to make the texture unreadable
        /// from script.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
    }
}
