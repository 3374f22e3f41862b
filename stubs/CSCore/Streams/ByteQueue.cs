// Helper for the stand-ins of CSCore's buffering sources (not a CSCore type): a thread-safe byte FIFO.
using System;
using System.Collections.Generic;

namespace CSCore.Streams;

internal class ByteQueue
{
    readonly Queue<byte> m_bytes = new Queue<byte>();
    readonly int m_max;

    // maxSize 0 means unbounded; otherwise the oldest bytes are dropped when full.
    public ByteQueue(int maxSize) => m_max = maxSize;

    public void Write(byte[] buffer, int offset, int count)
    {
        lock (m_bytes)
        {
            for (int i = 0; i < count; i++)
                m_bytes.Enqueue(buffer[offset + i]);
            while (m_max > 0 && m_bytes.Count > m_max)
                m_bytes.Dequeue();
        }
    }

    public int Read(byte[] buffer, int offset, int count)
    {
        lock (m_bytes)
        {
            int n = Math.Min(count, m_bytes.Count);
            for (int i = 0; i < n; i++)
                buffer[offset + i] = m_bytes.Dequeue();
            return n;
        }
    }
}
