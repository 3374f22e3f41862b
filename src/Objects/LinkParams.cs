using System;

namespace Rozhlas.Objects
{
    /// <summary>
    /// Processing of the broadcast line: compressor, then equalizer.
    /// </summary>
    [Serializable]
    public class LinkParams
    {
        public CompressorParams Compressor { get; set; } = new CompressorParams();
        public EqualizerParams Equalizer { get; set; } = new EqualizerParams();
    }

    [Serializable]
    public class CompressorParams
    {
        public bool Enabled { get; set; }
        public float Threshold { get; set; } = -20;
        public float Ratio { get; set; } = 3;
        public float Attack { get; set; } = 10;
        public float Release { get; set; } = 200;
        public float Gain { get; set; } = 0;
        public float Predelay { get; set; } = 4;
    }

    /// <summary>
    /// Values are the fifteen bands from 25 Hz to 16 kHz in percent of the full gain range.
    /// </summary>
    [Serializable]
    public class EqualizerParams
    {
        public bool Enabled { get; set; }
        public double[] Values { get; set; } = new double[15];
    }
}
