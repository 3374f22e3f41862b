/*
 * Builds CSCore processing chains for derived audio classes: a peak meter whose loudest channel
 * value is exposed through PeakValue, an optional DMO compressor and an optional 15-band
 * equalizer. Each helper wraps the source it is given and returns the new source. The compressor
 * and equalizer return their input unchanged when disabled, so callers can stack them. Only one
 * meter is held at a time, and StopFilters drops it, after which PeakValue reads 0.
 */
using System.Linq;
using CSCore;
using CSCore.Streams.Effects;
using CSCore.Streams;

namespace Rozhlas.Objects
{
    public abstract class AudioBase
    {
        PeakMeter m_peakMeter = null;
        /// <summary>
        /// Decibel gain at an equalizer value of 100; values in between scale linearly.
        /// </summary>
        const double MaxDB = 30;

        /// <summary>
        /// Replaces any earlier meter. PeakValue follows only the newest chain.
        /// </summary>
        protected IWaveSource AddPeakMeter(ISampleSource ss, int interval)
        {
            StopFilters();

            m_peakMeter = new PeakMeter(ss);
            m_peakMeter.Interval = interval;

            return m_peakMeter.ToWaveSource();
        }

        protected IWaveSource AddCompressor(IWaveSource ss, CompressorParams cpar)
        {
            if (!cpar.Enabled)
                return ss;

            var comp = new DmoCompressorEffect(ss)
            {
                Attack = cpar.Attack,
                Gain = cpar.Gain,
                Predelay = cpar.Predelay,
                Ratio = cpar.Ratio,
                Release = cpar.Release,
                Threshold = cpar.Threshold
            };

            return comp;
        }

        protected IWaveSource AddEqualizer(IWaveSource ss, EqualizerParams epar)
        {
            if (!epar.Enabled)
                return ss;

            Equalizer eq;
            var eqss = ss.ToSampleSource().AppendSource(Equalizer.Create15BandEqualizer, out eq);

            for (int i = 0; i < eq.SampleFilters.Count; i++)
            {
                // Each value is a percentage of MaxDB: 50 gives 15 dB and -20 gives -6 dB. Values
                // needs at least one entry per equalizer band.
                float value = (float)((epar.Values[i] / 100d) * MaxDB);
                eq.SampleFilters[i].AverageGainDB = value;
            }

            return eqss.ToWaveSource();
        }

        public float PeakValue
        {
            get
            {
                // Loudest of the per-channel peak values the meter has reported.
                if (m_peakMeter != null)
                    return m_peakMeter.ChannelPeakValues.Max();

                return 0;
            }
        }

        protected void StopFilters()
        {
            if (m_peakMeter != null)
                m_peakMeter = null;
        }
    }
}
