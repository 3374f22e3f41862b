// Stand-in for CSCore's SoundInSource: buffers what an ISoundIn captures and serves it as a wave source.
using System;
using CSCore.SoundIn;

namespace CSCore.Streams;

public class SoundInSource : IWaveSource
{
    readonly ISoundIn m_soundIn;
    readonly ByteQueue m_queue = new ByteQueue(0);

    public SoundInSource(ISoundIn soundIn)
    {
        m_soundIn = soundIn ?? throw new ArgumentNullException(nameof(soundIn));
        m_soundIn.DataAvailable += OnDataAvailable;
    }

    // Raised on the capture thread after the data is buffered.
    public event EventHandler<DataAvailableEventArgs> DataAvailable;

    public WaveFormat WaveFormat => m_soundIn.WaveFormat;
    public long Length => 0;
    public long Position { get => 0; set => throw new NotSupportedException(); }

    // Returns what is buffered, 0 when empty.
    public int Read(byte[] buffer, int offset, int count) => m_queue.Read(buffer, offset, count);

    public void Dispose() => m_soundIn.DataAvailable -= OnDataAvailable;

    void OnDataAvailable(object sender, DataAvailableEventArgs e)
    {
        m_queue.Write(e.Data, e.Offset, e.ByteCount);
        DataAvailable?.Invoke(this, e);
    }
}
