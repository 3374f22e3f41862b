/*
 * Describes one audio file with an optional trimmed range and a volume, stored as a
 * "path;start;end;volume" string. The constructor parses that string, and ToString writes it back
 * in the same invariant format. IsSelected decides whether the range trims anything.
 * ApplySelection seeks a CSCore wave source to the range start and returns the fade length to use.
 */
using CSCore;
using System;
using System.Globalization;

namespace Rozhlas.Objects
{
    public class MessageFile
    {
        public const int FADING = 5000;

        public string FilePath { get; set; } = string.Empty;
        public TimeSpan Length { get; private set; } = TimeSpan.Zero;
        public TimeSpan Start { get; set; } = TimeSpan.Zero;
        public TimeSpan End { get; set; } = TimeSpan.Zero;
        public float Volume { get; set; } = 1f;

        public MessageFile(String file, bool getlength = false)
        {
            FilePath = string.Empty;
            Length = TimeSpan.Zero;
            Volume = 1f;
            Reset();
            if (!string.IsNullOrEmpty(file))
            {
                // Each field after the path is parsed in its own try block, so a missing or
                // malformed start, end or volume keeps its default while the other fields are
                // still read. Times must match hh:mm:ss.fff exactly.
                string[] data = file.Split(';');
                FilePath = data[0];
                try
                {
                    if (data.Length > 1)
                    {
                        Start = TimeSpan.ParseExact(data[1], "hh\\:mm\\:ss\\.fff", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch { }
                try
                {
                    if(data.Length > 2)
                    {
                        End = TimeSpan.ParseExact(data[2], "hh\\:mm\\:ss\\.fff", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch { }
                try
                {
                    if (data.Length > 3)
                    {
                        // Commas become dots, so both "0,8" and "0.8" parse as 0.8 under the
                        // invariant culture.
                        Volume = Convert.ToSingle(data[3].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch { }
                try
                {
                    if (getlength)
                    {
                        // Length stays zero unless getlength is set, and also stays zero when
                        // reading the file throws.
                        Length = Audio.GetFileLength(FilePath);
                    }
                }
                catch { }
            }
        }

        public void Reset()
        {
            Start = End = TimeSpan.Zero;
        }

        public bool IsSelected
        {
            get
            {
                // A reversed range is cleared to zero, so merely reading this property can change
                // Start and End.
                if (Start > End)
                {
                    Reset();
                }
                // A range counts only if it is non-empty and is not the whole file. While Length
                // is still zero, a range from 0 to 10 s counts because End differs from Length.
                return Start != End && (Start != TimeSpan.Zero || End != Length);
            }
        }

        public TimeSpan SelectedLength
        {
            get
            {
                return End - Start;
            }
        }

        /// <summary>
        /// aplikuje zastřižení, vrací fade in délku
        /// </summary>
        public TimeSpan ApplySelection(IWaveSource mp3)
        {
            if (IsSelected)
            {
                if (Start != TimeSpan.Zero) { mp3.SetPosition(Start); }
                double l = (End - Start).TotalMilliseconds;
                int f = FADING;
                // For example, a 6000 ms selection is under 10000 ms, so the fade becomes 3000 ms.
                // End itself is not applied to the source here.
                if (l < 2 * f)
                {
                    f = (int)l / 2;
                }
                return new TimeSpan(0, 0, 0, 0, f);
            }
            return TimeSpan.Zero;
        }

        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3}", FilePath, Start.ToString(@"hh\:mm\:ss\.fff"), End.ToString(@"hh\:mm\:ss\.fff"), Volume.ToString(CultureInfo.InvariantCulture));
        }
    }
}
