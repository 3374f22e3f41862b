// Stand-in for NAudio.Lame's MP3Writer (CSCore flavour). No MP3 encoder is available, so this
// writes the PCM as a WAV file, which CodecFactory recognises by its RIFF header.
using System;
using NAudio.Lame;

namespace CSCore.Codecs.MP3;

public class MP3Writer : IDisposable
{
    readonly object m_lock = new object();
    NAudio.Wave.WaveFileWriter m_writer;

    public MP3Writer(string filePath, WaveFormat format, LAMEPreset preset)
    {
        if (format == null)
            throw new ArgumentNullException(nameof(format));
        var waveFormat = format.WaveFormatTag == AudioEncoding.IeeeFloat
            ? NAudio.Wave.WaveFormat.CreateIeeeFloatWaveFormat(format.SampleRate, format.Channels)
            : new NAudio.Wave.WaveFormat(format.SampleRate, format.BitsPerSample, format.Channels);
        m_writer = new NAudio.Wave.WaveFileWriter(filePath, waveFormat);
    }

    // Thread-safe; ignored after Dispose.
    public void Write(byte[] buffer, int offset, int count)
    {
        lock (m_lock)
            m_writer?.Write(buffer, offset, count);
    }

    // Completes the header sizes and closes the file.
    public void Dispose()
    {
        lock (m_lock)
        {
            m_writer?.Dispose();
            m_writer = null;
        }
    }
}
