/*
 * Runs a dialog that prepares and then drives a live announcement. The user picks zones and an
 * optional signature before and after: an s1/s2 signature or a message file via m1/m2. Either
 * signature can be previewed on the speaker before the link is started with btPlayTime. Before the
 * start, every choice is written into m_recordItem, which is then handed to m_audio.LinkPlay;
 * after the start, the same button copies the choices into PlayListItem and stops recording. The
 * dialog closes itself from the link's PlayChanged event and returns m_result, so a result chosen
 * after the start only takes effect once the link stops.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowLivePlay.xaml
    /// </summary>
    public partial class WindowLivePlay : Window
    {
        /// <summary>
        /// Filled only by the second press of btPlayTime, copying zones and signature choices from
        /// m_recordItem; it stays null when the dialog is cancelled.
        /// </summary>
        public Objects.PlayListItem PlayListItem { get; set; }

        /// <summary>
        /// Runs every 30 ms from the constructor until OnClosing, refreshing the level meter and
        /// the time label.
        /// </summary>
        DispatcherTimer m_peakTimer;

        Objects.Setting m_setting;
        Objects.AudioGroup m_audio;
        /// <summary>
        /// Set once btPlayTime starts the link; from then on the selection controls are disabled
        /// and the dialog result comes from m_result instead of being set directly.
        /// </summary>
        bool m_recordStarted;
        /// <summary>
        /// Value given to DialogResult when the link stops after the start: true after the second
        /// btPlayTime press, false after btCancel, and false by default otherwise.
        /// </summary>
        bool m_result;
        WindowDocument m_lastDocumentOpen;
        /// <summary>
        /// Collects zones and signature choices and is the item passed to LinkPlay; OnClosing
        /// clears it.
        /// </summary>
        Objects.PlayRecordItem m_recordItem;


        public WindowLivePlay(Objects.Setting setting, Objects.AudioGroup audio, string filePath, WindowDocument lastDocumentOpen)
        {
            m_setting = setting;
            m_audio = audio;
            m_lastDocumentOpen = lastDocumentOpen;
            m_recordItem = new Objects.PlayRecordItem(m_audio, filePath);
            InitializeComponent();

            zones.Visibility = m_setting.IsZoneEnabled ? Visibility.Visible : Visibility.Collapsed;
            time.Visibility = Visibility.Hidden;
            documentctrl.Visibility = (lastDocumentOpen != null) ? Visibility.Visible : Visibility.Collapsed;

            // The handlers attached here are removed in OnClosing, so the AudioGroup passed in
            // does not keep calling into this window after it closes.
            m_audio.ResetPlayStarted();
            m_audio.Speaker.PlayChanged += m_audio_PlayChanged;
            m_audio.Link.PlayChanged += m_audioLink_PlayChanged;


            // Puts both preview buttons into their Play state and stops the link before anything
            // has been started.
            StopPlay();

            m_peakTimer = new DispatcherTimer();
            m_peakTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
            m_peakTimer.Tick += m_peakTimer_Tick;
            m_peakTimer.Start();


        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Clears the record item and stops recording and playback, then detaches the handlers
            // and the timer that the constructor attached.
            m_recordItem.Clear();
            m_audio.StopRecord();
            StopPlay();
            m_audio.Link.PlayChanged -= m_audioLink_PlayChanged;
            m_audio.Speaker.PlayChanged -= m_audio_PlayChanged;
            m_peakTimer.Stop();
            m_peakTimer.Tick -= m_peakTimer_Tick;
            base.OnClosing(e);
        }

        void m_peakTimer_Tick(object sender, EventArgs e)
        {
            // The meter follows the record level on every tick, whether or not the link has
            // started.
            vUMeterControl1.Value = m_audio.Record.PeakValue;
            // The time label stays hidden, as set in the constructor, until the start.
            if (m_recordStarted && time.Visibility != Visibility.Visible)
                time.Visibility = Visibility.Visible;

            // After the start, the label shows m_audio.Link.Left in black with hundredths while
            // the record item is not recording. Once it is recording, the label switches to the
            // elapsed record time in the pressed red brush; for example, 75 seconds shows as
            // 01:15.
            if (m_recordStarted && !m_recordItem.IsRecording)
            {
                time.Foreground = new SolidColorBrush(Colors.Black);
                time.Text = string.Format("{0:mm\\:ss\\:ff}", m_audio.Link.Left);
            }
            else if (m_recordStarted && m_recordItem.IsRecording)
            {
                time.Foreground = (SolidColorBrush)FindResource("BRedBrushPressed");
                time.Text = string.Format("{0:mm\\:ss}", m_audio.Record.GetRecordTime());
            }
        }

        void m_audioLink_PlayChanged(object sender, Objects.PlayEventArgs e)
        {
            // Closes the dialog only when the link stops after the start and IsNextToPlay returns
            // false; a stop for which it returns true leaves the dialog open.
            if (m_recordStarted && !e.Start && !m_recordItem.IsNextToPlay(m_setting))
                this.DialogResult = m_result;
        }
        void m_audio_PlayChanged(object sender, Objects.PlayEventArgs e)
        {
            // Before the start, a speaker stop restores the preview buttons to Play.
            if (!m_recordStarted && !e.Start) StopPlay();
        }

        void StopPlay()
        {
            // Both buttons are reset together because StartPlay changes only the button that was
            // pressed.
            playAfter.Content = playBefore.Content = Resource.GResource.Play;

            playAfter.Tag = playBefore.Tag = FindResource("iconplaysmall");
            m_audio.StopLink(Objects.PlaySetting.CloseRelay);
        }

        private bool TestPlaying
        {
            get
            {
                // StartPlay relies on this to decide whether a press should stop the running
                // preview instead of starting one.
                return m_audio.WasSpeakerStarted && m_audio.Speaker.IsPlaying;
            }
        }
        /// <summary>
        /// Name of the button that started the current speaker playback; pressing the same button
        /// again stops it, while pressing the other button plays its own file.
        /// </summary>
        string m_name = string.Empty;
        void StartPlay(string file, Button b)
        {
            // Example: after playBefore starts a preview, pressing playBefore again calls
            // StopPlay, while pressing playAfter sets m_name to playAfter and calls SpeakerPlay
            // with the after file.
            if (TestPlaying && m_name == b.Name)
            {
                StopPlay();
                return;
            }
            m_name = b.Name;
            // The button shows Stop only if SpeakerPlay reports success.
            if (m_audio.SpeakerPlay(this, file, Objects.PlaySetting.ShowControl))
            {
                b.Content = Resource.GResource.Stop;
                b.Tag = FindResource("iconstop");
            }
        }

        private void zall_Click(object sender, RoutedEventArgs e)
        {
            // Only checks all four zones; it never clears them.
            z4.IsChecked = z3.IsChecked = z2.IsChecked = z1.IsChecked = true;
        }

        private bool CheckZones()
        {
            // Copies the four zone boxes into the record item and lets IsAnyZone judge the
            // selection with the current settings; on false an error is shown and btPlayTime does
            // not start.
            m_recordItem.SetZone(new bool[] { z1.IsChecked.Value, z2.IsChecked.Value, z3.IsChecked.Value, z4.IsChecked.Value });
            var b = m_recordItem.IsAnyZone(m_setting);
            if (!b)
                Objects.Utils.DlgError(this, Resource.GResource.ErrorNoZoneSelected);
            return b;
        }

        /// <summary>
        /// s1/m1 and s2/m2 act as exclusive pairs. Checking s1 clears m1, and s1 itself is reverted
        /// when the settings disable a signature before; s2, m2 and IsSignatureAfter behave the
        /// same way.
        /// </summary>
        private void RadioButtonS_Checked(object sender, RoutedEventArgs e)
        {
            if (s1.IsChecked.HasValue)
            {
                if (s1.IsChecked.Value)
                {
                    m1.IsChecked = false;
                    if (!m_setting.IsSignatureBefore)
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

            // The record item is refreshed from all four boxes after the rules are applied, so it
            // matches whichever box changed.
            m_recordItem.SetSignature(s1.IsChecked.Value,
                                           m1.IsChecked.Value,
                                           s2.IsChecked.Value,
                                           m2.IsChecked.Value);

        }

        private void RadioButtonM_Checked(object sender, RoutedEventArgs e)
        {
            // A message box stays checked only if a file exists at MessageFile(path,
            // false).FilePath for the stored signature path.
            if (!System.IO.File.Exists(new Objects.MessageFile(m_recordItem.SignatureFilePathBefore, false).FilePath))
            {
                m1.IsChecked = false;
            }
            if (!System.IO.File.Exists(new Objects.MessageFile(m_recordItem.SignatureFilePathAfter, false).FilePath))
            {
                m2.IsChecked = false;
            }
            // A checked message box clears its s counterpart.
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

            m_recordItem.SetSignature(s1.IsChecked.Value,
                                           m1.IsChecked.Value,
                                           s2.IsChecked.Value,
                                           m2.IsChecked.Value);
        }



        /// <summary>
        /// Unchecking a box only refreshes the record item; the pairing rules do not apply.
        /// </summary>
        private void signature_Unchecked(object sender, RoutedEventArgs e)
        {
            m_recordItem.SetSignature(s1.IsChecked.Value,
                                           m1.IsChecked.Value,
                                           s2.IsChecked.Value,
                                           m2.IsChecked.Value);
        }

        private void fileAfter_Click(object sender, RoutedEventArgs e)
        {
            // Picks a sound file, lets the user cut it with DlgCutAudio and stores the result as
            // the after signature; cancelling either dialog leaves the previous path and m2
            // unchanged.
            var file = Objects.Utils.DlgOpenFile(this, Resource.GResource.OpenSoundFileTitle, Resource.GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(file))
            {
                var m = Objects.Utils.DlgCutAudio(this, m_setting, m_audio, new Objects.MessageFile(file, true));
                if (m != null)
                {
                    // m.ToString() is the stored path, which RadioButtonM_Checked later wraps in a
                    // MessageFile to check that the file exists.
                    m_recordItem.SignatureFilePathAfter = m.ToString();
                    m2.IsChecked = true;
                }
            }

        }

        private void playAfter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // false selects the after signature as GetSignature resolves it with the settings;
                // an empty result means there is nothing to preview, and any exception is shown as
                // an error instead of leaving the handler.
                var file = m_recordItem.GetSignature(m_setting, false);
                if (!string.IsNullOrEmpty(file))
                    StartPlay(file, sender as Button);
            }
            catch (Exception ex)
            {
                Rozhlas.Objects.Utils.DlgError(this, ex);
            }

        }

        /// <summary>
        /// Same as fileAfter_Click, but for the before signature and m1.
        /// </summary>
        private void fileBefore_Click(object sender, RoutedEventArgs e)
        {
            var file = Objects.Utils.DlgOpenFile(this, Resource.GResource.OpenSoundFileTitle, Resource.GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(file))
            {
                var m = Objects.Utils.DlgCutAudio(this, m_setting, m_audio, new Objects.MessageFile(file, true));
                if (m != null)
                {
                    m_recordItem.SignatureFilePathBefore = m.ToString();

                    m1.IsChecked = true;
                }
            }
        }

        private void playBefore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // true selects the before signature.
                var file = m_recordItem.GetSignature(m_setting, true);
                if (!string.IsNullOrEmpty(file))
                    StartPlay(file, sender as Button);
            }
            catch (Exception ex)
            {
                Rozhlas.Objects.Utils.DlgError(this, ex);
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Before the start, cancelling closes the dialog at once; afterwards it only stops
            // recording and sets m_result to false, and the dialog closes when the link stops.
            if (!m_recordStarted)
            {
                this.DialogResult = false;
            }
            else
            {
                m_audio.StopRecord();
                m_result = false;
            }
        }
        private void btPlayTime_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // First press: validate the zones, disable every selection control so m_recordItem
                // no longer changes, then start the link with looping and record control.
                if (!m_recordStarted)
                {
                    if (CheckZones())
                    {
                        fileBefore.IsEnabled =
                            playBefore.IsEnabled =
                            m1.IsEnabled =
                            s1.IsEnabled =
                            fileAfter.IsEnabled =
                            playAfter.IsEnabled =
                            m2.IsEnabled =
                            s2.IsEnabled =
                            zall.IsEnabled =
                            z1.IsEnabled =
                            z2.IsEnabled =
                            z3.IsEnabled =
                            z4.IsEnabled = false;

                        // Set before LinkPlay so the PlayChanged handlers and the timer already
                        // treat the dialog as started when playback begins.
                        m_recordStarted = true;

                        btPlayTime.Content = Resource.GResource.Stop;
                        m_audio.LinkPlay(this, m_recordItem,
                            Objects.PlaySetting.ShowControl | Objects.PlaySetting.LoopEnabled | Objects.PlaySetting.InRecordControl,
                            Objects.PlaySetting.None, true);
                    }
                }
                else
                {

                    // Second press: copy the choices into PlayListItem, stop recording and set the
                    // result to true; the dialog then closes through m_audioLink_PlayChanged.
                    this.PlayListItem = new Objects.PlayListItem()
                    {
                        Zone = m_recordItem.Zone,
                        SignatureFilePathBefore = m_recordItem.SignatureFilePathBefore,
                        SignatureBefore = m_recordItem.SignatureBefore,
                        SignatureFilePathAfter = m_recordItem.SignatureFilePathAfter,
                        SignatureAfter = m_recordItem.SignatureAfter
                    };
                    m_audio.StopRecord();
                    m_result = true;
                }

            }
            catch (Exception ex)
            {
                Rozhlas.Objects.Utils.DlgError(this, ex);
            }
        }




        private void btUp_Click(object sender, RoutedEventArgs e)
        {
            // Moves within the last opened document while this dialog is open; the buttons are
            // visible only when such a document was passed in.
            if (m_lastDocumentOpen != null)
                m_lastDocumentOpen.MoveDocUp();
        }


        private void btDown_Click(object sender, RoutedEventArgs e)
        {
            if (m_lastDocumentOpen != null)
                m_lastDocumentOpen.MoveDocDown();
        }


    }
}
