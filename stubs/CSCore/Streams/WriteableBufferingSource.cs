// Stand-in for CSCore's WriteableBufferingSource: a bounded buffer written by one side and read as a wave source.
using System;

namespace CSCore.Streams;

public class WriteableBufferingSource : IWaveSource
{
    readonly ByteQueue m_queue;
    volatile bool m_disposed;

    // bufferSize in bytes; when full, the oldest bytes are dropped.
    public WriteableBufferingSource(WaveFormat waveFormat, int bufferSize)
    {
        WaveFormat = waveFormat ?? throw new ArgumentNullException(nameof(waveFormat));
        m_queue = new ByteQueue(Math.Max(bufferSize - bufferSize % waveFormat.BlockAlign, waveFormat.BlockAlign));
    }

    public WaveFormat WaveFormat { get; }
    public bool FillWithZeros { get; } = true;
    public long Length => 0;
    public long Position { get => 0; set => throw new NotSupportedException(); }

    public void Write(byte[] buffer, int offset, int count)
    {
        if (!m_disposed)
            m_queue.Write(buffer, offset, count);
    }

    // Until disposed, pads with silence when FillWithZeros; after Dispose returns the rest, then 0.
    public int Read(byte[] buffer, int offset, int count)
    {
        int n = m_queue.Read(buffer, offset, count);
        if (!FillWithZeros || m_disposed)
            return n;
        Array.Clear(buffer, offset + n, count - n);
        return count;
    }

    public void Dispose() => m_disposed = true;
}
