// Stand-in for CSCore's MP3 decoder (a Windows DMO/Media Foundation part): decodes through NLayer
// to 32-bit float.
using System;
using NLayer;

namespace CSCore.Codecs.MP3;

public class Mp3Decoder : IWaveSource
{
    readonly MpegFile m_file;

    public Mp3Decoder(string path)
    {
        m_file = new MpegFile(path);
        if (m_file.SampleRate <= 0 || m_file.Channels <= 0 || m_file.Length <= 0)
        {
            m_file.Dispose();
            throw new NotSupportedException("No MP3 audio found.");
        }
        WaveFormat = new WaveFormat(m_file.SampleRate, 32, m_file.Channels);
    }

    public WaveFormat WaveFormat { get; }
    // NLayer counts bytes of float output.
    public long Length => m_file.Length;

    public long Position
    {
        get => m_file.Position;
        set => m_file.Position = Math.Clamp(value - value % WaveFormat.BlockAlign, 0, Length);
    }

    public int Read(byte[] buffer, int offset, int count) =>
        m_file.ReadSamples(buffer, offset, count - count % WaveFormat.BlockAlign);

    public void Dispose() => m_file.Dispose();
}
