// Stand-in for CSCore's DmoCompressorEffect. The DMO compressor is a Windows OS component, so this
// stand-in only stores the settings and passes the audio through unchanged.
using System;

namespace CSCore.Streams.Effects;

public class DmoCompressorEffect : IWaveSource
{
    readonly IWaveSource m_source;

    public DmoCompressorEffect(IWaveSource source) =>
        m_source = source ?? throw new ArgumentNullException(nameof(source));

    public float Attack { get; set; } = 10;
    public float Gain { get; set; }
    public float Predelay { get; set; } = 4;
    public float Ratio { get; set; } = 3;
    public float Release { get; set; } = 200;
    public float Threshold { get; set; } = -20;

    public WaveFormat WaveFormat => m_source.WaveFormat;
    public long Length => m_source.Length;
    public long Position { get => m_source.Position; set => m_source.Position = value; }

    public int Read(byte[] buffer, int offset, int count) => m_source.Read(buffer, offset, count);

    public void Dispose() => m_source.Dispose();
}
