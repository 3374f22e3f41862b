// Stand-in for the RHVoice speech engine binding (RHVoice.Interop): the native engine and its voice data are not
// available, so this plain managed stand-in lists a male and a female voice for Slovak ("SK") and Czech ("CZ") and
// "speaks" 16-bit mono PCM at 24000 Hz: a quiet tone per letter and silence for spaces and punctuation, about
// 65 ms per character divided by RelativeRate, so the length follows the text and the rate.
using System;
using System.IO;
using System.Text;

namespace RHVoice.Interop
{
    public enum Gender
    {
        Male,
        Female
    }

    public class SynthParams
    {
        /// <summary>Voice name (VoiceInfo.Name); an unknown or empty name uses the first voice.</summary>
        public string VoiceProfile { get; set; }
        public double RelativeRate { get; set; } = 1;
        public double RelativePitch { get; set; } = 1;
        public double RelativeVolume { get; set; } = 1;
    }

    public class VoiceInfo
    {
        public string Name { get; set; }
        public Gender Gender { get; set; }
        /// <summary>Language code: "SK" or "CZ".</summary>
        public string Language { get; set; }
    }

    public static class TTSEngine
    {
        public const int SampleRate = 24000;
        public const int Channels = 1;
        public const int BitsPerSample = 16;
        /// <summary>Speech time per character at RelativeRate 1.</summary>
        public static readonly TimeSpan TimePerCharacter = TimeSpan.FromMilliseconds(65);

        static readonly VoiceInfo[] s_voices =
        {
            new VoiceInfo { Name = "Ondro", Gender = Gender.Male, Language = "SK" },
            new VoiceInfo { Name = "Natalia", Gender = Gender.Female, Language = "SK" },
            new VoiceInfo { Name = "Zdenek", Gender = Gender.Male, Language = "CZ" },
            new VoiceInfo { Name = "Alena", Gender = Gender.Female, Language = "CZ" },
        };

        /// <summary>The voices of one language ("SK" or "CZ", case-insensitive), male first; none for others.</summary>
        public static VoiceInfo[] GetVoices(string language)
        {
            return Array.ConvertAll(Array.FindAll(s_voices, v => string.Equals(v.Language, language, StringComparison.OrdinalIgnoreCase)), Copy);
        }

        /// <summary>The speech as raw PCM (16-bit little-endian, mono, 24000 Hz).</summary>
        public static byte[] Speak(string text, SynthParams p)
        {
            p = p ?? new SynthParams();
            text = text ?? string.Empty;
            double rate = p.RelativeRate > 0 ? Math.Clamp(p.RelativeRate, 0.1, 10) : 1;
            double volume = Math.Clamp(p.RelativeVolume, 0, 2);
            double pitch = p.RelativePitch > 0 ? Math.Clamp(p.RelativePitch, 0.25, 4) : 1;
            VoiceInfo voice = Array.Find(s_voices, v => v.Name == p.VoiceProfile) ?? s_voices[0];
            double frequency = (voice.Gender == Gender.Male ? 120 : 210) * pitch;
            int perChar = (int)Math.Round(SampleRate * TimePerCharacter.TotalSeconds / rate);
            short[] samples = new short[perChar * text.Length];
            for (int c = 0; c < text.Length; c++)
            {
                if (!char.IsLetterOrDigit(text[c])) continue; // silence
                for (int i = 0; i < perChar; i++)
                {
                    double envelope = Math.Sin(Math.PI * i / perChar); // soft start and end of each letter
                    samples[c * perChar + i] = (short)(3000 * volume * envelope * Math.Sin(2 * Math.PI * frequency * i / SampleRate));
                }
            }
            byte[] pcm = new byte[samples.Length * 2];
            Buffer.BlockCopy(samples, 0, pcm, 0, pcm.Length); // little-endian on all .NET targets used here
            return pcm;
        }

        static VoiceInfo Copy(VoiceInfo v)
        {
            return new VoiceInfo { Name = v.Name, Gender = v.Gender, Language = v.Language };
        }
    }
}
