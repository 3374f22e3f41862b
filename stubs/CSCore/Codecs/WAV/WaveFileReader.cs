// Stand-in for CSCore's WaveFileReader: decodes PCM and IEEE float WAV files through NAudio.Core.
using System;
using NAudio.Wave;

namespace CSCore.Codecs.WAV;

public class WaveFileReader : IWaveSource
{
    readonly NAudio.Wave.WaveFileReader m_reader;

    public WaveFileReader(string path)
    {
        m_reader = new NAudio.Wave.WaveFileReader(path);
        var f = m_reader.WaveFormat;
        var encoding = f.Encoding;
        // An extensible header names its format in the first two bytes of the SubFormat GUID, which follows
        // the valid bits (2 bytes) and the channel mask (4 bytes) in the extra data.
        if (encoding == WaveFormatEncoding.Extensible && f is WaveFormatExtraData extra && f.ExtraSize >= 22)
            encoding = (WaveFormatEncoding)BitConverter.ToUInt16(extra.ExtraData, 6);
        if (encoding == WaveFormatEncoding.Pcm || encoding == WaveFormatEncoding.IeeeFloat && f.BitsPerSample == 32)
            WaveFormat = new CSCore.WaveFormat(f.SampleRate, f.BitsPerSample, f.Channels,
                encoding == WaveFormatEncoding.Pcm ? AudioEncoding.Pcm : AudioEncoding.IeeeFloat);
        else
        {
            m_reader.Dispose();
            throw new NotSupportedException("Unsupported WAV encoding: " + encoding);
        }
    }

    public CSCore.WaveFormat WaveFormat { get; }
    public long Length => m_reader.Length;

    public long Position
    {
        get => m_reader.Position;
        set => m_reader.Position = Math.Clamp(value - value % WaveFormat.BlockAlign, 0, Length);
    }

    public int Read(byte[] buffer, int offset, int count) =>
        m_reader.Read(buffer, offset, count - count % WaveFormat.BlockAlign);

    public void Dispose() => m_reader.Dispose();
}
