global using Rozhlas.Objects.Mixer;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CSCore;
using CSCore.Codecs;
using CSCore.CoreAudioAPI;
using CSCore.SoundOut;

namespace Rozhlas.Objects.Mixer
{
    /// <summary>
    /// One audio output, the operator's speaker or the broadcast line (link). It plays the items
    /// of an IPlayListObject one after another and raises PlayChanged, on the thread it was
    /// created on, when each item starts and ends.
    /// </summary>
    public class Audio : AudioBase
    {
        readonly AudioGroup m_group;
        readonly bool m_isLink;
        readonly SynchronizationContext m_context;

        ISoundOut m_out;
        ItemSource m_item;
        int m_generation;

        public Audio(AudioGroup group, bool isLink)
        {
            m_group = group;
            m_isLink = isLink;
            m_context = SynchronizationContext.Current;
        }

        public event EventHandler<PlayEventArgs> PlayChanged;

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Name of the item that plays.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Time left of the item that plays; zero for a live recording.
        /// </summary>
        public TimeSpan Left { get { return m_item != null ? m_item.Left : TimeSpan.Zero; } }

        public PlayParams PlayParams { get; private set; } = new PlayParams();

        /// <summary>
        /// Volume of the item that plays, 0 to 1; SetOutChannel applies it.
        /// </summary>
        public float RelativeVolume { get; set; } = 1f;

        /// <summary>
        /// Applies the volume and the channels: when the link and the speaker share one stereo
        /// output (IsLinkAndSpeaker), the link takes the left channel with IsLinkLeft and the
        /// speaker the other one.
        /// </summary>
        public void SetOutChannel()
        {
            var setting = m_group.Setting;
            float volume = RelativeVolume * (m_isLink ? setting.VolumeLink : 1f);
            float left = 1f, right = 1f;
            if (setting.IsLinkAndSpeaker)
            {
                bool onLeft = m_isLink == setting.IsLinkLeft;
                left = onLeft ? 1f : 0f;
                right = onLeft ? 0f : 1f;
            }
            var item = m_item;
            if (item != null)
            {
                item.LeftGain = volume * left;
                item.RightGain = volume * right;
            }
        }

        /// <summary>
        /// Stops what plays and starts the first item of the object. Returns false when the
        /// object has nothing to play.
        /// </summary>
        public bool Play(System.Windows.Window parent, IPlayListObject playObject, PlaySetting setting)
        {
            Stop();
            PlayParams = new PlayParams() { Parent = parent, Object = playObject, Setting = setting };
            return Start(playObject.GetFirstToPlay(m_group.Setting));
        }

        /// <summary>
        /// Stops at once and raises the end of the item; nothing more of the object plays, also
        /// when called while the end of an item is being raised.
        /// </summary>
        public void Stop()
        {
            m_generation++;
            if (!IsPlaying)
                return;
            Close();
            PlayChanged?.Invoke(this, new PlayEventArgs(false));
        }

        bool Start(MessageItem item)
        {
            if (item == null)
                return false;

            IWaveSource source;
            var file = new MessageFile(item.FilePath, item.Source == null);
            TimeSpan fade = TimeSpan.Zero;
            if (item.Source != null)
            {
                source = item.Source;
                RelativeVolume = 1f;
            }
            else
            {
                source = CodecFactory.Instance.GetCodec(file.FilePath);
                fade = file.ApplySelection(source);
                RelativeVolume = file.Volume;
            }

            if (m_isLink)
            {
                source = AddCompressor(source, m_group.Setting.LinkParams.Compressor);
                source = AddEqualizer(source, m_group.Setting.LinkParams.Equalizer);
            }
            m_item = new ItemSource(source.ToSampleSource(), file.IsSelected ? file.SelectedLength : TimeSpan.Zero, fade);
            SetOutChannel();

            var generation = ++m_generation;
            m_out = new WasapiOut() { Device = FindDevice(m_isLink ? m_group.Setting.DeviceIDLink : m_group.Setting.DeviceIDSpeaker) };
            m_out.Initialize(AddPeakMeter(m_item, 30));
            m_out.Stopped += (s, e) => Post(() => Ended(generation));
            m_out.Play();

            IsPlaying = true;
            Message = item.Name;
            PlayChanged?.Invoke(this, new PlayEventArgs(true));
            PlayParams.Object.PlayStarted(this);
            return true;
        }

        /// <summary>
        /// An item came to its end: the next one starts, or with LoopEnabled the first one again.
        /// An item that fails to start ends the whole play.
        /// </summary>
        void Ended(int generation)
        {
            if (generation != m_generation)
                return;
            Close();
            PlayChanged?.Invoke(this, new PlayEventArgs(false));

            var playObject = PlayParams.Object;
            var setting = m_group.Setting;
            try
            {
                // A handler of the end that stopped the output ends the whole play.
                if (generation == m_generation)
                {
                    if (playObject.IsNextToPlay(setting))
                        Start(playObject.GetNextToPlay(setting));
                    else if (PlayParams.Setting.HasFlag(PlaySetting.LoopEnabled))
                        Start(playObject.GetFirstToPlay(setting));
                }
            }
            catch (Exception ex)
            {
                LogMonitor.Log(typeof(Audio), ex.Message);
                Close();
            }
            if (!IsPlaying && m_isLink)
                m_group.SetRelay(0);
        }

        void Close()
        {
            IsPlaying = false;
            StopFilters();
            if (m_out != null)
            {
                m_out.Stop();
                m_out.Dispose();
                m_out = null;
            }
            if (m_item != null)
            {
                m_item.Dispose();
                m_item = null;
            }
        }

        void Post(Action action)
        {
            if (m_context != null)
                m_context.Post(o => action(), null);
            else
                action();
        }

        static MMDevice FindDevice(string deviceID)
        {
            using (var enumerator = new MMDeviceEnumerator())
            {
                var devices = enumerator.EnumAudioEndpoints(DataFlow.Render, DeviceState.Active);
                return devices.FirstOrDefault(p => p.DeviceID == deviceID) ?? devices.FirstOrDefault();
            }
        }

        public static TimeSpan GetFileLength(string path)
        {
            using (var source = CodecFactory.Instance.GetCodec(path))
                return source.GetLength();
        }

        public static List<AudioDevice> GetAudioOutDevices()
        {
            using (var enumerator = new MMDeviceEnumerator())
            {
                return enumerator.EnumAudioEndpoints(DataFlow.Render, DeviceState.Active)
                    .Select((p, i) => new AudioDevice() { Name = p.FriendlyName, DeviceID = p.DeviceID, Index = i })
                    .ToList();
            }
        }
    }

    public class PlayParams
    {
        /// <summary>
        /// The window that started the play.
        /// </summary>
        public System.Windows.Window Parent { get; set; }
        public IPlayListObject Object { get; set; }
        public PlaySetting Setting { get; set; }
    }

    public class AudioDevice
    {
        public string Name { get; set; }
        public string DeviceID { get; set; }
        public int Index { get; set; }
    }

    /// <summary>
    /// One item on its way out: stereo, at most Length long (zero: to the end of the source),
    /// faded in and out over Fade, with a gain for each channel.
    /// </summary>
    class ItemSource : ISampleSource
    {
        readonly ISampleSource m_source;
        readonly int m_channels;
        readonly long m_length;
        readonly long m_fade;
        long m_frame;
        float[] m_buffer = new float[0];

        public ItemSource(ISampleSource source, TimeSpan length, TimeSpan fade)
        {
            m_source = source;
            m_channels = source.WaveFormat.Channels;
            WaveFormat = new WaveFormat(source.WaveFormat.SampleRate, 32, 2);
            m_length = (long)(length.TotalSeconds * WaveFormat.SampleRate);
            m_fade = (long)(fade.TotalSeconds * WaveFormat.SampleRate);
        }

        public volatile float LeftGain = 1f;
        public volatile float RightGain = 1f;

        public WaveFormat WaveFormat { get; private set; }
        public bool CanSeek { get { return false; } }
        public long Position { get { return m_frame * 2; } set { throw new NotSupportedException(); } }
        public long Length { get { return m_length * 2; } }

        public TimeSpan Left
        {
            // A whole item counts down what its source has left; a live recording has no length.
            get { return TimeSpan.FromSeconds((double)(m_length > 0 ? m_length - m_frame : (m_source.Length - m_source.Position) / m_channels) / WaveFormat.SampleRate); }
        }

        public int Read(float[] buffer, int offset, int count)
        {
            int frames = count / 2;
            if (m_length > 0)
                frames = (int)Math.Min(frames, m_length - m_frame);
            if (frames <= 0)
                return 0;
            if (m_buffer.Length < frames * m_channels)
                m_buffer = new float[frames * m_channels];
            int read = m_source.Read(m_buffer, 0, frames * m_channels) / m_channels;
            for (int i = 0; i < read; i++, m_frame++)
            {
                float gain = 1f;
                if (m_fade > 0 && m_frame < m_fade)
                    gain = (float)m_frame / m_fade;
                if (m_fade > 0 && m_length > 0 && m_length - m_frame < m_fade)
                    gain = Math.Min(gain, (float)(m_length - m_frame) / m_fade);
                float left = m_buffer[i * m_channels];
                float right = m_channels > 1 ? m_buffer[i * m_channels + 1] : left;
                buffer[offset + i * 2] = left * gain * LeftGain;
                buffer[offset + i * 2 + 1] = right * gain * RightGain;
            }
            return read * 2;
        }

        public void Dispose()
        {
            m_source.Dispose();
        }
    }
}
