// Stand-in for CSCore's sample converters behind ToSampleSource and ToWaveSource.
using System;

namespace CSCore;

// PCM 8/16/24/32-bit or 32-bit float bytes to float samples.
internal class WaveToSampleSource : ISampleSource
{
    readonly IWaveSource m_source;
    readonly int m_size;
    readonly bool m_float;
    byte[] m_buffer = new byte[0];

    public WaveToSampleSource(IWaveSource source)
    {
        m_source = source ?? throw new ArgumentNullException(nameof(source));
        var f = source.WaveFormat;
        m_size = f.BitsPerSample / 8;
        m_float = f.WaveFormatTag == AudioEncoding.IeeeFloat;
        if (m_float ? m_size != 4 : m_size > 4)
            throw new NotSupportedException("Unsupported sample format.");
        WaveFormat = new WaveFormat(f.SampleRate, 32, f.Channels);
    }

    public WaveFormat WaveFormat { get; }
    public long Length => m_source.Length / m_size;
    public long Position { get => m_source.Position / m_size; set => m_source.Position = value * m_size; }

    public int Read(float[] buffer, int offset, int count)
    {
        int want = (count - count % WaveFormat.Channels) * m_size, got = 0, read;
        if (m_buffer.Length < want)
            m_buffer = new byte[want];
        while (got < want && (read = m_source.Read(m_buffer, got, want - got)) > 0)
            got += read;

        var b = m_buffer;
        int n = got / m_size;
        for (int i = 0, p = 0; i < n; i++, p += m_size)
            buffer[offset + i] = m_float ? BitConverter.ToSingle(b, p)
                : m_size == 1 ? (b[p] - 128) / 128f
                : m_size == 2 ? BitConverter.ToInt16(b, p) / 32768f
                : m_size == 3 ? ((b[p] << 8 | b[p + 1] << 16 | b[p + 2] << 24) >> 8) / 8388608f
                : BitConverter.ToInt32(b, p) / 2147483648f;
        return n;
    }

    public void Dispose() => m_source.Dispose();
}

// Float samples to 16-bit PCM or 32-bit float bytes.
internal class SampleToWaveSource : IWaveSource
{
    readonly ISampleSource m_source;
    readonly int m_size;
    float[] m_buffer = new float[0];

    public SampleToWaveSource(ISampleSource source, int bits)
    {
        // Only 16 and 32 bits are accepted here. CSCore's ToWaveSource with a bit count also
        // offers 8 and 24 bits.
        if (bits != 16 && bits != 32)
            throw new ArgumentOutOfRangeException(nameof(bits), "Only 16 and 32 bits are supported.");
        m_source = source ?? throw new ArgumentNullException(nameof(source));
        m_size = bits / 8;
        WaveFormat = new WaveFormat(source.WaveFormat.SampleRate, bits, source.WaveFormat.Channels);
    }

    public WaveFormat WaveFormat { get; }
    public long Length => m_source.Length * m_size;
    public long Position { get => m_source.Position * m_size; set => m_source.Position = value / m_size; }

    public int Read(byte[] buffer, int offset, int count)
    {
        int samples = (count - count % WaveFormat.BlockAlign) / m_size;
        if (m_buffer.Length < samples)
            m_buffer = new float[samples];
        int n = m_source.Read(m_buffer, 0, samples);
        if (m_size == 4)
            Buffer.BlockCopy(m_buffer, 0, buffer, offset, n * 4);
        else
            for (int i = 0; i < n; i++)
                BitConverter.TryWriteBytes(buffer.AsSpan(offset + 2 * i), (short)(Math.Clamp(m_buffer[i], -1f, 1f) * 32767));
        return n * m_size;
    }

    public void Dispose() => m_source.Dispose();
}
