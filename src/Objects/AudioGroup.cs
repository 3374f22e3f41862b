using System.IO.Ports;
using System.Windows;
using CSCore;
using CSCore.Codecs.MP3;
using RHVoice.Interop;

namespace Rozhlas.Objects
{
    /// <summary>
    /// The program's audio: the operator's speaker, the broadcast line (link) with its zone
    /// relays, the microphone recording and the speech synthesis. A window calls
    /// ResetPlayStarted when it opens and EndPlayStarted when it closes, which stops what it
    /// started in between.
    /// </summary>
    public class AudioGroup
    {
        public AudioGroup(Setting setting)
        {
            Setting = setting;
            Speaker = new Audio(this, false);
            Link = new Audio(this, true);
            Record = new AudioRecord();
        }

        public Setting Setting { get; set; }
        public Audio Speaker { get; private set; }
        public Audio Link { get; private set; }
        public AudioRecord Record { get; private set; }

        public bool WasSpeakerStarted { get; private set; }
        public bool WasLinkStarted { get; private set; }

        public AudioGroup ResetPlayStarted()
        {
            WasSpeakerStarted = false;
            WasLinkStarted = false;
            return this;
        }

        /// <summary>
        /// Stops what was started since ResetPlayStarted; CloseRelay also closes the zone relays.
        /// </summary>
        public void EndPlayStarted(PlaySetting setting)
        {
            if (WasSpeakerStarted)
                Speaker.Stop();
            if (WasLinkStarted)
                Link.Stop();
            if (setting.HasFlag(PlaySetting.CloseRelay) || WasLinkStarted)
                SetRelay(0);
        }

        /// <summary>
        /// Plays a file (a MessageFile string) or a MessageItem on the speaker; true when it
        /// started.
        /// </summary>
        public bool SpeakerPlay(Window parent, object file, PlaySetting setting)
        {
            var item = file as MessageItem;
            if (file is string && !string.IsNullOrEmpty((string)file))
                item = new MessageItem() { Name = System.IO.Path.GetFileName(new MessageFile((string)file).FilePath), FilePath = (string)file };
            if (item == null || !Speaker.Play(parent, item, setting))
                return false;
            WasSpeakerStarted = true;
            return true;
        }

        /// <summary>
        /// Stops the link with stopSetting, opens the object's zones and plays its items in turn.
        /// With markStarted the play counts as started by the calling window.
        /// </summary>
        public bool LinkPlay(Window parent, IPlayListObject playObject, PlaySetting setting, PlaySetting stopSetting, bool markStarted)
        {
            StopLink(stopSetting);
            WasLinkStarted |= markStarted;
            SetRelay(playObject.Zone);
            bool started = false;
            try
            {
                started = Link.Play(parent, playObject, setting);
            }
            finally
            {
                if (!started)
                    SetRelay(0);
            }
            return started;
        }

        public void StopLink(PlaySetting setting)
        {
            bool playing = Link.IsPlaying;
            Link.Stop();
            if (playing || setting.HasFlag(PlaySetting.CloseRelay))
                SetRelay(0);
        }

        /// <summary>
        /// Sets up a recording into file. With createOutput it returns the live source for the
        /// link, and capture starts when the link starts the recording; otherwise it starts now.
        /// </summary>
        public IWaveSource RecordStart(string file, bool createOutput)
        {
            var source = Record.SetupRecord(file, createOutput);
            if (!createOutput)
                Record.StartRecord();
            return source;
        }

        public void StopRecord()
        {
            Record.StopRecord();
        }

        public bool PauseResume()
        {
            return Record.PauseResume();
        }

        /// <summary>
        /// The speech voices of a language (LanguageID).
        /// </summary>
        public VoiceInfo[] GetVoices(int languageID)
        {
            return TTSEngine.GetVoices(Utils.LanguageIDToString(languageID));
        }

        /// <summary>
        /// Speaks the text into a sound file through the MP3 writer.
        /// </summary>
        public void SpeakToMP3(string text, SynthParams synthParams, string file)
        {
            var pcm = TTSEngine.Speak(text, synthParams);
            using (var writer = new MP3Writer(file, new WaveFormat(TTSEngine.SampleRate, TTSEngine.BitsPerSample, TTSEngine.Channels), NAudio.Lame.LAMEPreset.STANDARD))
                writer.Write(pcm, 0, pcm.Length);
        }

        /// <summary>
        /// With zones enabled, sends the zone mask (0 closes every relay) as one byte to the relay
        /// board on ZoneCOM. A relay that can't be closed is logged, as closing runs when a play
        /// ends or a window closes.
        /// </summary>
        internal void SetRelay(int zones)
        {
            if (!Setting.IsZoneEnabled || string.IsNullOrEmpty(Setting.ZoneCOM))
                return;
            try
            {
                using (var port = new SerialPort(Setting.ZoneCOM, 9600))
                {
                    port.Open();
                    port.Write(new byte[] { (byte)(zones & ZoneItem.AllZones) }, 0, 1);
                }
            }
            catch (System.Exception ex) when (zones == 0)
            {
                LogMonitor.Log(typeof(AudioGroup), ex.Message);
            }
        }
    }
}
