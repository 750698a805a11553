using System;
using System.Collections.Generic;

namespace UniFramework.Utils.Network
{
    /// <summary>
    /// 环形缓冲区: a byte queue kept in fixed-size chunks. Bytes are written at the end of the
    /// Last chunk (from LastIndex) and read from the First chunk (from FirstIndex); a chunk is
    /// added when the last one fills and recycled when the first one is used up.
    /// A socket thread may fill Last/First directly and then call RefreshLast/RefreshFirst with
    /// the count it moved. Every member takes one lock, so a reader and a writer thread may share
    /// it.
    /// </summary>
    public class CircularBuffer : IDisposable
    {
        public const int DefaultChunkSize = 8192;

        private readonly object m_Lock = new object();
        private readonly LinkedList<byte[]> m_Chunks = new LinkedList<byte[]>();
        private readonly Stack<byte[]> m_Cache = new Stack<byte[]>();
        private bool m_Disposed;

        public int ChunkSize { get; }

        /// <summary>
        /// Read position in the First chunk.
        /// </summary>
        public int FirstIndex { get; private set; }

        /// <summary>
        /// Write position in the Last chunk.
        /// </summary>
        public int LastIndex { get; private set; }

        public CircularBuffer() : this(DefaultChunkSize)
        {
        }

        public CircularBuffer(int chunkSize)
        {
            if (chunkSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(chunkSize));
            }

            ChunkSize = chunkSize;
            m_Chunks.AddLast(new byte[ChunkSize]);
        }

        /// <summary>
        /// Bytes written and not yet read.
        /// </summary>
        public long Length
        {
            get
            {
                lock (m_Lock)
                {
                    return (long)(m_Chunks.Count - 1) * ChunkSize + LastIndex - FirstIndex;
                }
            }
        }

        /// <summary>
        /// The chunk reads come from (bytes from FirstIndex on).
        /// </summary>
        public byte[] First
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Chunks.First.Value;
                }
            }
        }

        /// <summary>
        /// The chunk writes go to (free from LastIndex on).
        /// </summary>
        public byte[] Last
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Chunks.Last.Value;
                }
            }
        }

        /// <summary>
        /// Marks count bytes of the First chunk as read.
        /// </summary>
        public void RefreshFirst(int count)
        {
            lock (m_Lock)
            {
                if (count < 0 || count > Math.Min(ChunkSize - FirstIndex, LengthUnlocked()))
                {
                    throw new ArgumentOutOfRangeException(nameof(count));
                }

                FirstIndex += count;
                if (FirstIndex == ChunkSize)
                {
                    RemoveFirst();
                }
            }
        }

        /// <summary>
        /// Marks count bytes of the Last chunk as written.
        /// </summary>
        public void RefreshLast(int count)
        {
            lock (m_Lock)
            {
                if (count < 0 || count > ChunkSize - LastIndex)
                {
                    throw new ArgumentOutOfRangeException(nameof(count));
                }

                LastIndex += count;
                if (LastIndex == ChunkSize)
                {
                    AddLast();
                }
            }
        }

        /// <summary>
        /// Appends count bytes of buffer from offset.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            CheckRange(buffer, offset, count);
            lock (m_Lock)
            {
                while (count > 0)
                {
                    int size = Math.Min(ChunkSize - LastIndex, count);
                    Array.Copy(buffer, offset, m_Chunks.Last.Value, LastIndex, size);
                    offset += size;
                    count -= size;
                    LastIndex += size;
                    if (LastIndex == ChunkSize)
                    {
                        AddLast();
                    }
                }
            }
        }

        /// <summary>
        /// Takes count bytes into buffer at offset. Asking for more than Length throws and reads
        /// nothing.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            CheckRange(buffer, offset, count);
            lock (m_Lock)
            {
                if (count > LengthUnlocked())
                {
                    throw new InvalidOperationException($"CircularBuffer holds {LengthUnlocked()} bytes, {count} asked for.");
                }

                int read = 0;
                while (read < count)
                {
                    int size = Math.Min(ChunkSize - FirstIndex, count - read);
                    Array.Copy(m_Chunks.First.Value, FirstIndex, buffer, offset + read, size);
                    read += size;
                    FirstIndex += size;
                    if (FirstIndex == ChunkSize)
                    {
                        RemoveFirst();
                    }
                }

                return read;
            }
        }

        /// <summary>
        /// Drops everything; one empty chunk is left.
        /// </summary>
        public void DoReset()
        {
            lock (m_Lock)
            {
                while (m_Chunks.Count > 1)
                {
                    m_Cache.Push(m_Chunks.Last.Value);
                    m_Chunks.RemoveLast();
                }

                FirstIndex = 0;
                LastIndex = 0;
            }
        }

        public void Dispose()
        {
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    return;
                }

                m_Disposed = true;
                m_Cache.Clear();
                DoReset();
            }
        }

        private long LengthUnlocked()
        {
            return (long)(m_Chunks.Count - 1) * ChunkSize + LastIndex - FirstIndex;
        }

        private void AddLast()
        {
            m_Chunks.AddLast(m_Cache.Count > 0 ? m_Cache.Pop() : new byte[ChunkSize]);
            LastIndex = 0;
        }

        private void RemoveFirst()
        {
            if (m_Chunks.Count == 1)
            {
                // The only chunk is also the one being written: start it over.
                FirstIndex = 0;
                LastIndex = 0;
                return;
            }

            m_Cache.Push(m_Chunks.First.Value);
            m_Chunks.RemoveFirst();
            FirstIndex = 0;
        }

        private static void CheckRange(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(count));
            }
        }
    }
}
