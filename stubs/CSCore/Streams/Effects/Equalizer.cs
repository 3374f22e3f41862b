// Stand-in for CSCore's Equalizer: peaking bands built from NAudio.Core's BiQuadFilter.PeakingEQ.
using System.Collections.Generic;
using System.Linq;
using NAudio.Dsp;

namespace CSCore.Streams.Effects;

public class Equalizer : SampleAggregatorBase
{
    static readonly double[] Bands = { 25, 40, 63, 100, 160, 250, 400, 630, 1000, 1600, 2500, 4000, 6300, 10000, 16000 };

    Equalizer(ISampleSource source, IEnumerable<double> frequencies) : base(source) =>
        SampleFilters = frequencies.Select(f => new EqualizerFilter(source.WaveFormat, f)).ToList();

    public IList<EqualizerFilter> SampleFilters { get; }

    public static Equalizer Create15BandEqualizer(ISampleSource source) => new Equalizer(source, Bands);

    public override int Read(float[] buffer, int offset, int count)
    {
        int read = base.Read(buffer, offset, count);
        foreach (var filter in SampleFilters)
            filter.Process(buffer, offset, read);
        return read;
    }
}

public class EqualizerFilter
{
    const float Q = 1.4f;
    readonly WaveFormat m_format;
    float m_gain;
    BiQuadFilter[] m_filters;

    internal EqualizerFilter(WaveFormat format, double frequency)
    {
        m_format = format;
        Frequency = frequency;
    }

    public double Frequency { get; }

    // Setting it rebuilds the band's per-channel filters; 0 dB, or a band at or above half the
    // sample rate, leaves the band off.
    public float AverageGainDB
    {
        get => m_gain;
        set
        {
            m_gain = value;
            m_filters = value == 0 || Frequency >= m_format.SampleRate / 2.0 ? null
                : Enumerable.Range(0, m_format.Channels)
                    .Select(_ => BiQuadFilter.PeakingEQ(m_format.SampleRate, (float)Frequency, Q, value)).ToArray();
        }
    }

    // buffer holds interleaved samples, starting with the first channel.
    internal void Process(float[] buffer, int offset, int count)
    {
        var filters = m_filters;
        for (int i = 0; filters != null && i < count; i++)
            buffer[offset + i] = filters[i % filters.Length].Transform(buffer[offset + i]);
    }
}
