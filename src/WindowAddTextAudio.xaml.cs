/*
 * Turns typed or imported text into speech with a chosen voice, rate and pitch, plays a preview,
 * and on save returns the path of a synthesized MP3. The constructor loads the voices for the
 * current language and the saved voice settings for that language, selects the saved voice, and
 * subscribes to the speaker's play events. Synth writes the editor text to a new temp MP3, which
 * preview and save share through m_tempFile. The play-end handler and window closing delete that
 * file unless save has already handed it over through Item.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Rozhlas.Objects;
using Rozhlas.Resource;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowAddTextAudio.xaml
    /// </summary>
    public partial class WindowAddTextAudio : Window
    {

        private Setting m_setting;
        private AudioGroup m_audio;
        private SyntVoiceSetting m_syntVoiceSetting;
        /// <summary>
        /// Indexes match the syntVoices items, since one item is added per voice in the same order;
        /// SetSynthParams relies on this.
        /// </summary>
        private RHVoice.Interop.VoiceInfo[] m_voiceProfiles;

        /// <summary>
        /// Set on save to the MP3 path; m_tempFile is then nulled, so ClearTempFile no longer
        /// deletes the file and it belongs to the caller.
        /// </summary>
        public string Item { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// Name of the button that started the current preview, so a second click on that same
        /// button stops playback instead of restarting it.
        /// </summary>
        private string m_name = "";

        /// <summary>
        /// Null whenever no synthesized file is pending deletion.
        /// </summary>
        private string m_tempFile = null;


        public WindowAddTextAudio(Setting setting, AudioGroup audio, string text)
        {
            m_setting = setting;
            m_audio = audio;

            InitializeComponent();

            if (string.IsNullOrWhiteSpace(text))
                richTextBox.Document.Blocks.Clear();
            else
            {
                richTextBox.Document.Blocks.Clear();
                richTextBox.Document.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(text)));
            }

            m_voiceProfiles = m_audio.GetVoices(m_setting.LanguageID);
            m_syntVoiceSetting = Utils.Load<SyntVoiceSetting>(Path.Combine(Utils.SettingPath, $"svoice_{Utils.LanguageIDToString(m_setting.LanguageID)}.ini"));
            
            // i ends at the last index and index at the saved voice. With three voices and a match
            // on the second, index is 1; with no match the first voice is selected; with no voices
            // i stays -1 and nothing is selected.
            int i = -1;
            int index = -1;
            foreach(var voice in m_voiceProfiles)
            {
                if (voice.Gender == RHVoice.Interop.Gender.Male)
                    syntVoices.Items.Add(GResource.SynthMale);
                else
                    syntVoices.Items.Add(GResource.SynthFemale);

                ++i;
                if (m_syntVoiceSetting.VoiceProfile == voice.Name)
                    index = i;
            }

            if (index >= 0)
                syntVoices.SelectedIndex = index;
            else if (i >= 0)
                syntVoices.SelectedIndex = 0;

            // If an assignment throws, the remaining sliders keep their current values.
            try
            {
                rate.Value = m_syntVoiceSetting.Rate;
                pitch.Value = m_syntVoiceSetting.Pitch;
            }
            catch { }

            // Writes the selection back, so a defaulted first voice replaces a saved profile that
            // was not found.
            SetSynthParams();

            m_audio.ResetPlayStarted();
            m_audio.Speaker.PlayChanged += m_audio_PlayChanged;
            StopPlay();

            richTextBox.Focus();
        }

        private void SetSynthParams()
        {
            try
            {
                // With no selection SelectedIndex is -1 and this line throws, so the catch leaves
                // profile, rate and pitch all unchanged.
                m_syntVoiceSetting.VoiceProfile = m_voiceProfiles[syntVoices.SelectedIndex].Name;
                m_syntVoiceSetting.Rate = rate.Value;
                m_syntVoiceSetting.Pitch = pitch.Value;
            }
            catch { }
        }

        private bool TestPlaying
        {
            get
            {
                // True only while a play started through m_audio is active and the speaker still
                // reports playing.
                return m_audio.WasSpeakerStarted && m_audio.Speaker.IsPlaying;
            }
        }

        private void StopPlay()
        {
            playBefore.Content = GResource.Play;
            playBefore.Tag = FindResource("iconplaysmall");
            m_audio.EndPlayStarted(PlaySetting.None);
        }

        private void btTest_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (TestPlaying && m_name == button.Name)
            {
                StopPlay();
                return;
            }

            // The old play's end handler deletes the preview file, so it ends before the new one is written.
            m_audio.Speaker.Stop();
            if (Synth())
            {
                m_name = button.Name;
                // The button switches to Stop only when playback actually started; otherwise it
                // keeps its Play label.
                if (m_audio.SpeakerPlay(this, m_tempFile, PlaySetting.None))
                {
                    button.Content = GResource.Stop;
                    button.Tag = FindResource("iconstop");
                }
            }
        }

        private bool Synth()
        {
            // Paragraph breaks come through as newlines; whitespace-only text returns false
            // without showing the wait dialog.
            string text = new System.Windows.Documents.TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd).Text;

            if (!string.IsNullOrWhiteSpace(text))
            {
                Text = text;
                Window w = Utils.DlgWait(this, null, true);

                try
                {
                    SetSynthParams();

                    // Deletes the previous preview first, so at most one temp MP3 exists per
                    // dialog.
                    ClearTempFile();
                    var fn = Path.GetTempFileName();
                    m_tempFile = Path.ChangeExtension(fn, ".mp3");
                    // GetTempFileName creates an empty unique file, and moving it gives SpeakToMP3
                    // an existing .mp3 path.
                    File.Move(fn, m_tempFile);
                    m_audio.SpeakToMP3(text, m_syntVoiceSetting.GetParams(), m_tempFile);
                }
                catch (System.Exception exc)
                {
                    w.Close();
                    Utils.DlgError(this, exc);
                    return false;
                }
                w.Close();

                return true;
            }

            return false;
        }

        private void m_audio_PlayChanged(object sender, PlayEventArgs e)
        {
            // Only end-of-play events matter: they restore the Play button and delete the preview
            // file.
            if (!e.Start)
            {
                StopPlay();
                ClearTempFile();
            }
        }

        ///<summary>
        /// Reads the text from a docx file by accessing the word/document.xml file using the Open XML helper API. 
        ///</summary>
        private static string ReadAllTextFromDocx(string filePath)
        {
            StringBuilder docText = null;

            // Open the docx file and read the text.
            using (WordprocessingDocument wordDoc = WordprocessingDocument.Open(filePath, false))
            {
                docText = new StringBuilder();

                // get all paragraphs in the document
                foreach (Paragraph paragraph in wordDoc.MainDocumentPart.Document.Body.Descendants<Paragraph>()){
                    
                    // InnerText joins a paragraph's runs, so each Word paragraph becomes one line
                    // of plain text.
                    docText.AppendLine(paragraph.InnerText);
                }
            }

            return docText.ToString();
        }


        private void btFromFile_Click(object sender, RoutedEventArgs e)
        {
            string fileName = Utils.DlgOpenFile(this, GResource.OpenDocumentFileTitle, GResource.OpenDocumentFileFilter2, 0, m_setting.LastDocument);
            try
            {
                // A cancelled dialog gives an empty name and leaves the editor untouched.
                if(!string.IsNullOrEmpty(fileName))
                {
                    var docText = ReadAllTextFromDocx(fileName);
                    richTextBox.Document.Blocks.Clear();
                    richTextBox.AppendText(docText);
                }

            }
            catch
            {
                // The editor keeps its text when the file can't be read either way.
                try
                {
                    // Reached when the file is not a readable docx, for example a .txt, so its raw
                    // content is loaded instead.
                    var plainText = File.ReadAllText(fileName);
                    richTextBox.Document.Blocks.Clear();
                    richTextBox.AppendText(plainText);
                }
                catch (System.Exception exc)
                {
                    Utils.DlgError(this, exc);
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            ClearTempFile();
            // Detaches from the shared speaker so later play events don't reach this closed
            // window.
            m_audio.Speaker.PlayChanged -= m_audio_PlayChanged;
            base.OnClosing(e);
        }

        private void ClearTempFile()
        {
            try
            {
                // If the delete fails, m_tempFile stays set and the exception is ignored.
                if (m_tempFile != null && File.Exists(m_tempFile))
                {
                    File.Delete(m_tempFile);
                    m_tempFile = null;
                }
            }
            catch { }

        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // Synthesizes again from the current text and settings, so a file saved after editing
            // never reuses an older preview.
            if (Synth())
            {
                Item = m_tempFile;
                m_tempFile = null;
                // Voice settings are persisted only on a successful save, never on cancel or
                // close.
                Utils.Save(Path.Combine(Utils.SettingPath, $"svoice_{Utils.LanguageIDToString(m_setting.LanguageID)}.ini"), m_syntVoiceSetting);
                DialogResult = true;
                Close();
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
