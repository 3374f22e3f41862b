/*
 * Lets the user choose, for one playlist item, whether a signature plays before and after it,
 * taken either from the settings (s1, s2) or from the item's own sound file (m1, m2), and lets the
 * user preview either one. Every tick or untick of a box writes all four box states into the item
 * through SetSignature, so the item always matches the dialog. Previews run on the shared
 * AudioGroup speaker. The window subscribes to the speaker's PlayChanged event when it is built
 * and unsubscribes when it closes, so the Play/Stop labels follow playback.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Rozhlas.Objects;
using Rozhlas.Resource;
using System.IO;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowSignature.xaml
    /// </summary>
    public partial class WindowSignature : Window
    {
        AudioGroup m_audio = null;
        /// <summary>
        /// Name of the button that started the last preview, so a second click on the same button
        /// stops it instead of restarting it.
        /// </summary>
        private string m_name = String.Empty;
        PlayListItem m_item = null;
        Setting m_setting = null;
        public WindowSignature(Setting setting, AudioGroup audio, PlayListItem item)
        {
            m_item = item;
            m_setting = setting;
            m_audio = audio;

            InitializeComponent();

            m_audio.ResetPlayStarted();
            // Paired with the removal in OnClosing; the speaker's event would otherwise keep a
            // reference to this closed window.
            m_audio.Speaker.PlayChanged += m_audio_PlayChanged;

            // Puts both preview buttons into their Play label and icon before the window is shown.
            StopPlay();
   
            // Each tick saves all four boxes into the item, so its flags are read before the first.
            bool[] signature = { m_item.IsSignatureBeforeBySetting, m_item.IsSignatureBeforeByFile, m_item.IsSignatureAfterBySetting, m_item.IsSignatureAfterByFile };
            s1.IsChecked = signature[0];
            m1.IsChecked = signature[1];
            s2.IsChecked = signature[2];
            m2.IsChecked = signature[3];
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Ends any running preview so it does not outlive the dialog.
            StopPlay();
            m_audio.Speaker.PlayChanged -= m_audio_PlayChanged;
            base.OnClosing(e);
        }
        void m_audio_PlayChanged(object sender, PlayEventArgs e)
        {
            // Only end notifications reset the buttons; StartPlay sets the Stop label itself once
            // playback begins.
            if (!e.Start)
            {
                StopPlay();
            }
        }

        private void StopPlay()
        {
            playAfter.Content = playBefore.Content = GResource.Play;
            playAfter.Tag = playBefore.Tag = FindResource("iconplaysmall");
            m_audio.EndPlayStarted(PlaySetting.None);
        }
        private bool TestPlaying
        {
            get
            {
                // True only while the group records the speaker as started and the speaker still
                // reports playing.
                return m_audio.WasSpeakerStarted && m_audio.Speaker.IsPlaying;
            }
        }
        private void StartPlay(string file, Button b)
        {
            // Acts as a toggle: clicking playBefore during its own preview stops it, while
            // clicking playAfter during that preview starts the after file because m_name differs.
            if (TestPlaying && m_name == b.Name)
            {
                StopPlay();
                return;
            }

            m_name = b.Name;
            // The button switches to Stop only if SpeakerPlay reports success; m_name is updated
            // either way.
            if (m_audio.SpeakerPlay(this, file, PlaySetting.None))
            {
                b.Content = GResource.Stop;
                b.Tag = FindResource("iconstop");
            }
        }
        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // No saving is needed here because every box change has already been written to the
            // item.
            Close();
        }

        private void RadioButtonS_Checked(object sender, RoutedEventArgs e)
        {
            // A settings box excludes the file box on the same side, and it is unticked again when
            // the setting has that side turned off. For example, ticking s1 while
            // IsSignatureBefore is false leaves both s1 and m1 clear.
            if (s1.IsChecked.HasValue)
            {
                if (s1.IsChecked.Value)
                {
                    m1.IsChecked = false;
                    if(!m_setting.IsSignatureBefore)
                    {
                        s1.IsChecked = false;
                    }
                }
            }
            if (s2.IsChecked.HasValue)
            {
                if (s2.IsChecked.Value)
                {
                    m2.IsChecked = false;
                    if (!m_setting.IsSignatureAfter)
                    {
                        s2.IsChecked = false;
                    }
                }
            }
            // Reads Value on all four boxes, so each must hold true or false at this point.
            m_item.SetSignature(s1.IsChecked.Value, m1.IsChecked.Value, s2.IsChecked.Value, m2.IsChecked.Value); 
        }

        private void RadioButtonM_Checked(object sender, RoutedEventArgs e)
        {
            // A file box stays ticked only if the path the item stores resolves to an existing
            // file. Both sides are checked whichever box fired, so a side whose file has vanished
            // is cleared as well.
            if (!File.Exists(new MessageFile( m_item.SignatureFilePathBefore, false).FilePath))
            {
                m1.IsChecked = false;
            }
            if (!File.Exists(new MessageFile(m_item.SignatureFilePathAfter, false).FilePath))
            {
                m2.IsChecked = false;
            }

            // A ticked file box excludes the settings box on the same side.
            if (m1.IsChecked.HasValue)
            {
                if (m1.IsChecked.Value)
                {
                    s1.IsChecked = false;
                }
            }
            if (m2.IsChecked.HasValue)
            {
                if (m2.IsChecked.Value)
                {
                    s2.IsChecked = false;
                }
            }

            m_item.SetSignature(s1.IsChecked.Value, m1.IsChecked.Value, s2.IsChecked.Value, m2.IsChecked.Value);
        }

        private void signature_Unchecked(object sender, RoutedEventArgs e)
        {
            m_item.SetSignature(s1.IsChecked.Value, m1.IsChecked.Value, s2.IsChecked.Value, m2.IsChecked.Value);
        }

        private void fileAfter_Click(object sender, RoutedEventArgs e)
        {
            // The chosen file goes through the cut dialog first; a null result from either dialog
            // leaves the item and the boxes unchanged.
            string sounds = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter, 0, null);
            if (!string.IsNullOrEmpty(sounds))
            {
                MessageFile soundsCut = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile( sounds,true));
                if (soundsCut != null)
                {
                    // The path is stored in the ToString form of the MessageFile, which
                    // RadioButtonM_Checked later reads back through new MessageFile(path, false).
                    m_item.SignatureFilePathAfter = soundsCut.ToString();
                    m2.IsChecked = true;
                }
            }
        }

        private void playAfter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing false asks the item for its after signature, given the settings. An
                // empty result means there is nothing to play, and the button stays as it is.
                string file = m_item.GetSignature(m_setting, false);
                if (!String.IsNullOrEmpty(file))
                {
                    StartPlay(file, sender as Button);
                }
            }
            catch (Exception ex)
            {
                // Failures while getting or playing the signature are shown in an error dialog
                // rather than escaping the click handler.
                Utils.DlgError(this, ex);
            }
        }

        private void fileBefore_Click(object sender, RoutedEventArgs e)
        {
            string sounds = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter, 0, null);
            if (!string.IsNullOrEmpty(sounds))
            {
                MessageFile soundsCut = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(sounds, true));
                if (soundsCut != null)
                {
                    m_item.SignatureFilePathBefore = soundsCut.ToString();
                    m1.IsChecked = true;
                }
            }
        }

        private void playBefore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing true asks the item for its before signature, the counterpart of
                // playAfter_Click.
                string file = m_item.GetSignature(m_setting, true);
                if (!String.IsNullOrEmpty(file))
                {
                    StartPlay(file, sender as Button);
                }
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }
    }
}
