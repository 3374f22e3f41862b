/*
 * Shows a message with a seconds value formatted into it, counts it down once per second, and
 * closes itself when it reaches zero. The constructor calls the tick handler once directly, so the
 * text appears at once. It then starts a one-second DispatcherTimer, and OnClosing refuses any
 * close while seconds remain.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowCountdown.xaml
    /// </summary>
    public partial class WindowCountdown : Window
    {
        DispatcherTimer m_timer;
        private string m_message;

        int m_seconds;

        public WindowCountdown(string countdownMessage, int seconds)
        {
            InitializeComponent();

            m_message = countdownMessage;
            // One is added because the direct tick call below decrements first, so with seconds 5
            // the first text shows 5.
            m_seconds = seconds + 1;
            m_timer_Tick(this, EventArgs.Empty);

            m_timer = new DispatcherTimer();
            m_timer.Interval = new TimeSpan(0, 0, 0, 1);
            m_timer.Tick += m_timer_Tick;
            m_timer.Start();
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            m_seconds--;
            text.Text = string.Format(m_message, m_seconds);
            if (m_seconds == 0)
            {
                m_timer.Stop();
                Close();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A close from the user is cancelled while seconds remain, and a close at zero unhooks
            // the timer.
            e.Cancel = m_seconds > 0;
            if (!e.Cancel)
            {
                m_timer.Stop();
                m_timer.Tick -= m_timer_Tick;
            }
            base.OnClosing(e);
        }
    }
}
