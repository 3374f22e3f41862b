// Stand-in for CSCore's PeakMeter: passes samples through and keeps each channel's peak per interval.
using System;

namespace CSCore.Streams;

public class PeakMeter : SampleAggregatorBase
{
    readonly float[] m_peaks;
    int m_channel, m_frames;

    public PeakMeter(ISampleSource source) : base(source)
    {
        m_peaks = new float[source.WaveFormat.Channels];
        ChannelPeakValues = new float[m_peaks.Length];
    }

    // Milliseconds of audio per measurement.
    public int Interval { get; set; } = 250;

    // Absolute peaks (0..1) of the last completed interval; a new array each interval.
    public float[] ChannelPeakValues { get; private set; }

    public override int Read(float[] buffer, int offset, int count)
    {
        int read = base.Read(buffer, offset, count);
        int frames = Math.Max(1, (int)((long)WaveFormat.SampleRate * Interval / 1000));
        for (int i = 0; i < read; i++)
        {
            m_peaks[m_channel] = Math.Max(m_peaks[m_channel], Math.Min(1f, Math.Abs(buffer[offset + i])));
            if (++m_channel < m_peaks.Length)
                continue;
            m_channel = 0;
            if (++m_frames < frames)
                continue;
            m_frames = 0;
            ChannelPeakValues = (float[])m_peaks.Clone();
            Array.Clear(m_peaks);
        }
        return read;
    }
}
