// Stand-in for CSCore's WaveFormat: describes PCM or IEEE float audio and converts bytes to time.
using System;

namespace CSCore;

public enum AudioEncoding { Pcm = 1, IeeeFloat = 3 }

public class WaveFormat
{
    // 32 bits means IEEE float; other sizes are integer PCM.
    public WaveFormat(int sampleRate, int bits, int channels)
        : this(sampleRate, bits, channels, bits == 32 ? AudioEncoding.IeeeFloat : AudioEncoding.Pcm) { }

    internal WaveFormat(int sampleRate, int bits, int channels, AudioEncoding encoding)
    {
        if (sampleRate <= 0 || bits <= 0 || bits % 8 != 0 || channels <= 0)
            throw new ArgumentOutOfRangeException(nameof(bits), "Invalid wave format.");
        SampleRate = sampleRate;
        BitsPerSample = bits;
        Channels = channels;
        WaveFormatTag = encoding;
    }

    public int SampleRate { get; }
    public int BitsPerSample { get; }
    public int Channels { get; }
    public AudioEncoding WaveFormatTag { get; }
    public int BlockAlign => Channels * BitsPerSample / 8;
    public int BytesPerSecond => SampleRate * BlockAlign;

    public long BytesToMilliseconds(long bytes) => bytes * 1000 / BytesPerSecond;

    // Rounded down to a whole block.
    public long MillisecondsToBytes(double milliseconds)
    {
        long bytes = (long)(milliseconds / 1000 * BytesPerSecond);
        return bytes - bytes % BlockAlign;
    }
}
