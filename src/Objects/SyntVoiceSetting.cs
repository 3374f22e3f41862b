/*
 * Serializable voice settings that are copied into RHVoice synthesis parameters when requested.
 */
using RHVoice.Interop;
using System;

namespace Rozhlas.Objects
{
    [Serializable]
    public class SyntVoiceSetting
    {
        public string VoiceProfile { get; set; }
        public double Rate { get; set; }
        public double Pitch { get; set; }
        public int Volume { get; set; }

        /// <summary>
        /// One instance is reused. Every GetParams call overwrites it and returns the same object,
        /// so earlier callers see the new values.
        /// </summary>
        private SynthParams _params = new SynthParams();

        public SyntVoiceSetting()
        {
            // Each of Rate, Pitch and Volume defaults to 1.
            Rate = 1;
            Pitch = 1;
            Volume = 1;
        }

        public SynthParams GetParams()
        {
            _params.VoiceProfile = VoiceProfile;
            _params.RelativeRate = Rate;
            _params.RelativePitch = Pitch;
            _params.RelativeVolume = Volume;
            return _params;
        }
    }
}
