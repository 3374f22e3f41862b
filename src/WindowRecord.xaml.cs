/*
 * Shows a recording dialog that starts recording to filePath when constructed and stops it when
 * the window closes. Two timers poll m_audio.Record: every 200 ms for the elapsed time label and
 * every 30 ms for the level meter. The pause button toggles recording through PauseResume, and
 * SetRecording then redraws the caption, colours and icons from Record.IsStopped. Closing is
 * refused unless it comes from the Stop button.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowRecord.xaml
    /// </summary>
    public partial class WindowRecord : Window
    {
        /// <summary>
        /// Set only by btStop_Click; until then OnClosing cancels every close request, including
        /// the window's own close button.
        /// </summary>
        bool m_canClose;
        Objects.AudioGroup m_audio;
        DispatcherTimer m_timer;
        DispatcherTimer m_peakTimer;
        WindowDocument m_lastDocumentOpen;

        public WindowRecord(Objects.AudioGroup audio, string filePath, WindowDocument lastDocumentOpen)
        {

            m_audio = audio;

            m_lastDocumentOpen = lastDocumentOpen;

            InitializeComponent();
            documentctrl.Visibility = (lastDocumentOpen != null) ? Visibility.Visible : Visibility.Collapsed;

            // Recording starts before SetRecording so the first display matches the actual record
            // state.
            m_audio.RecordStart(filePath, false);
            SetRecording();

            // Called once directly so the time label is filled before the first 200 ms tick.
            m_timer_Tick(this, EventArgs.Empty);

            m_timer = new DispatcherTimer();
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            m_timer.Tick += m_timer_Tick;
            m_timer.Start();

            m_peakTimer = new DispatcherTimer();
            m_peakTimer.Interval = new TimeSpan(0, 0, 0, 0, 30);
            m_peakTimer.Tick += m_peakTimer_Tick;
            m_peakTimer.Start();
        }

        void m_peakTimer_Tick(object sender, EventArgs e)
        {
            vUMeterControl1.Value = m_audio.Record.PeakValue;
        }

        void m_timer_Tick(object sender, EventArgs e)
        {
            time.Text = string.Format("{0:mm\\:ss}", m_audio.Record.GetRecordTime());
        }

        private void SetRecording()
        {
            // When Record.IsStopped is true, the dialog shows the paused state with a Resume
            // button in green; otherwise it shows Pause in red.
            if (!m_audio.Record.IsStopped)
            {
                btRecordPause.Content = Resource.GResource.RecordPause;
                btRecordPause.Tag = FindResource("iconpause");
                text.Text = Resource.GResource.Recording;
                time.Foreground = text.Foreground = (SolidColorBrush)FindResource("BRedBrushPressed");
                recordImage.Source = (ImageSource)FindResource("iconrecord");
            }
            else
            {
                btRecordPause.Content = Resource.GResource.RecordResume;
                btRecordPause.Tag = FindResource("iconrecord");
                text.Text = Resource.GResource.RecordingPaused;
                time.Foreground = text.Foreground = (SolidColorBrush)FindResource("BGreenBrushPressed");
                recordImage.Source = (ImageSource)FindResource("iconpauseGreen");
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cleanup runs only when closing is allowed, so a refused close leaves recording and
            // both timers running.
            e.Cancel = !m_canClose;
            if (!e.Cancel)
            {
                m_audio.StopRecord();
                m_timer.Stop();
                m_timer.Tick -= m_timer_Tick;
                m_peakTimer.Stop();
                m_peakTimer.Tick -= m_peakTimer_Tick;
            }
            base.OnClosing(e);
        }

        private void btStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag must be set before Close because OnClosing reads it.
                m_canClose = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Rozhlas.Objects.Utils.DlgError(this, ex);
            }
        }

        private void btRecordPause_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The display is refreshed after the toggle so it matches the new record state.
                m_audio.PauseResume();
                SetRecording();
            }
            catch (Exception ex)
            {
                Rozhlas.Objects.Utils.DlgError(this, ex);
            }
        }

        /// <summary>
        /// Document navigation, visible only when a last opened document was passed in.
        /// </summary>
        private void btUp_Click(object sender, RoutedEventArgs e)
        {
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
