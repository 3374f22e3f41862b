/*
 * Exercises the audio side through AudioGroup, MessageFile and the speech engine: live and file
 * recording with pause and resume, parsing and applying a cut with its fade, and speech voices and
 * MP3 length. Each test that starts a recording stops it in a finally block, so a failed assertion
 * still releases the recorder. Tests that make files keep them in a TestFiles instance that is
 * disposed at the end of the test. The speech test checks the MP3 length against the raw PCM that
 * TTSEngine.Speak returns for the same text and voice.
 */
using System;
using System.Linq;
using System.Threading;
using CSCore;
using CSCore.Codecs;
using RHVoice.Interop;
using Rozhlas.Objects;
using Rozhlas.Objects.Mixer;
using Xunit;

namespace Rozhlas.Tests
{
    public class AudioTests
    {
        // PlayRecordItem can't be made without WPF (its constructor stores null in a Window field),
        // so this takes the live-recording set-up it asks of AudioGroup.
        [Fact]
        public void LiveRecordingGivesSourceAndWaitsForLinkToStart()
        {
            using var files = new TestFiles();
            var audio = new AudioGroup(new Setting());
            try
            {
                // The true argument selects live mode. The test expects a source back and a
                // recorder that counts as recording, yet stays stopped until something starts it.
                Assert.NotNull(audio.RecordStart(files.Path("live.mp3"), true));
                Assert.True(audio.Record.IsRecording);
                Assert.True(audio.Record.IsStopped);
            }
            finally
            {
                // Stopping in finally releases the recorder even when an assertion above throws,
                // so a later test can record again.
                audio.StopRecord();
            }
        }

        [Fact]
        public void CutIsParsedWrittenAndAppliedWithFade()
        {
            using var files = new TestFiles();
            var wav = files.Wav("cut.wav", 12);
            // The fields are path;start;end;volume. The volume here uses a decimal comma, which
            // the test expects to be read as 0.5.
            var cut = new MessageFile(wav + ";00:00:01.000;00:00:02.000;0,5", true);
            Assert.Equal((TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), 0.5f), (cut.Start, cut.End, cut.Volume));
            // Written back, the volume uses a decimal point, so a comma on input does not survive
            // a round trip.
            Assert.Equal(wav + ";00:00:01.000;00:00:02.000;0.5", cut.ToString());
            Assert.True(cut.IsSelected);
            using (var source = CodecFactory.Instance.GetCodec(wav))
            {
                // For the 1 s cut the returned time is 500 ms. The source is left one second in,
                // which is BytesPerSecond bytes.
                Assert.Equal(TimeSpan.FromMilliseconds(500), cut.ApplySelection(source));
                Assert.Equal(source.WaveFormat.BytesPerSecond, source.Position);
            }

            // Widening the cut to 12 s changes the returned time from half the cut to
            // MessageFile.FADING.
            cut.End = TimeSpan.FromSeconds(12);
            using (var source = CodecFactory.Instance.GetCodec(wav))
                Assert.Equal(TimeSpan.FromMilliseconds(MessageFile.FADING), cut.ApplySelection(source));

            // The whole clip is no cut.
            cut.Start = TimeSpan.Zero;
            Assert.False(cut.IsSelected);
        }

        [Fact]
        public void RecordingPausesResumesAndLeavesAudioInFile()
        {
            using var files = new TestFiles();
            var path = files.Path("record.mp3");
            var audio = new AudioGroup(new Setting());
            try
            {
                // false picks file recording instead of live mode. The 1.1 s sleep makes sure at
                // least one second is recorded before pausing.
                audio.RecordStart(path, false);
                Thread.Sleep(1100);
                // PauseResume returns false when it pauses and true when it resumes, as the two
                // calls here expect.
                Assert.False(audio.PauseResume());
                Assert.True(audio.Record.IsStopped);
                var paused = audio.Record.GetRecordTime();
                Assert.True(paused >= TimeSpan.FromSeconds(1));
                Thread.Sleep(1000);
                // While paused the record time must not move, so the value one second later equals
                // the value taken at the pause.
                Assert.Equal(paused, audio.Record.GetRecordTime());
                Assert.True(audio.PauseResume());
                Assert.False(audio.Record.IsStopped);
            }
            finally
            {
                audio.StopRecord();
            }
            // After StopRecord the record time is back to zero, yet the file keeps at least the
            // second recorded before the pause.
            Assert.Equal(TimeSpan.Zero, audio.Record.GetRecordTime());
            Assert.True(Audio.GetFileLength(path) >= TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void SpeechHasVoicesPerLanguageAndLongerTextGivesLongerFile()
        {
            var audio = new AudioGroup(new Setting());
            // Language ID 0 maps to "SK" and ID 1 to "CZ", matching Utils.LanguageIDToString in
            // the settings tests.
            foreach (var (id, language) in new[] { (0, "SK"), (1, "CZ") })
            {
                var voices = audio.GetVoices(id);
                Assert.All(voices, v => Assert.Equal(language, v.Language));
                // Sorting the genders makes the check independent of the order in which the voices
                // come back.
                Assert.Equal(new[] { Gender.Male, Gender.Female }, voices.Select(v => v.Gender).OrderBy(g => g));
            }

            using var files = new TestFiles();
            // Only the voice name goes into VoiceProfile, so rate, pitch and volume stay at 1.
            var voice = new SynthParams { VoiceProfile = audio.GetVoices(0)[1].Name };
            audio.SpeakToMP3("Dobrý deň", voice, files.Path("short.mp3"));
            var text = "Dobrý deň, zajtra od ôsmej nepôjde voda.";
            audio.SpeakToMP3(text, voice, files.Path("long.mp3"));
            var length = Audio.GetFileLength(files.Path("long.mp3"));
            Assert.True(length > Audio.GetFileLength(files.Path("short.mp3")));
            // The PCM has 2 bytes per mono sample, so bytes*1000/(24000*2) gives milliseconds. The
            // 40-character text at rate 1 makes 40 × 1560 samples, which is 124800 bytes or 2600
            // ms. The 9-character short text makes 9 × 1560 samples, or 585 ms. 1000L keeps the
            // product in long arithmetic, and the MP3 must match the PCM length exactly.
            Assert.Equal(TimeSpan.FromMilliseconds(TTSEngine.Speak(text, voice).Length * 1000L / (TTSEngine.SampleRate * 2)), length);
        }
    }
}
