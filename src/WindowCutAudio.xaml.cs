/*
 * A WPF dialog lets the user trim a MessageFile's audio to a start–end range, set its volume, and
 * preview it through the AudioGroup speaker. Slider moves and step buttons all go through SetStart
 * and SetEnd, which clamp the time, store it on Item, move the matching range thumb and refresh
 * the time labels. The constructor subscribes to the speaker's PlayChanged event, and OnClosing
 * stops playback and unsubscribes. The m_waitForStart flag keeps volume handling off while the
 * constructor fills the controls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Rozhlas.Objects;
using System.Windows.Controls;
using Rozhlas.Resource;

// https://stackoverflow.com/questions/374651/how-to-create-a-trim-bar-or-range-slider-in-wpf

namespace Rozhlas
{
    public partial class WindowCutAudio: Window // Nastavení časového úseku audia
    {
        Setting m_setting;
        AudioGroup m_audio;
        public MessageFile Item { get; set; }

        string m_name = string.Empty;
        bool m_waitForStart = true; // potlačit volume changed během startu

        public WindowCutAudio(Setting setting, AudioGroup audio, MessageFile item)
        {
            Item       = item;                              // Singleton nelze použít, editují se záznamy z více míst a je nutno to sledovat
            m_setting  = setting;
            m_audio    = audio;
            m_waitForStart = true;

            try
            {
                InitializeComponent();
                m_audio.ResetPlayStarted();
                m_audio.Speaker.PlayChanged += m_audio_PlayChanged;
                StopPlay();

                // An End of zero is taken as unset and replaced by the full length, so a 30 s item
                // opens with all of 0–30 s selected.
                if (item.End == TimeSpan.Zero)
                    item.End = item.Length;

                // End is applied before Start so that SetStart clamps against the final End value.
                SetEnd(item.End);
                SetStart(item.Start);
                // Setting the slider fires volume_ValueChanged, which ignores it because
                // m_waitForStart is still true.
                volumeSpeaker.SelectionEnd = volumeSpeaker.Value = Item.Volume;
            }
            catch { }
            finally
            {
                // The flag is cleared in finally, so volume changes work later even if setup
                // threw.
                m_waitForStart = false;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            StopPlay();
            // Unsubscribing stops the speaker event from calling into this closed window.
            m_audio.Speaker.PlayChanged -= m_audio_PlayChanged;
            base.OnClosing(e);
        }

        private void m_audio_PlayChanged(object sender, Objects.PlayEventArgs e)
        {
            // When the speaker reports playback ended, the play button goes back to its play look.
            if (e.Start == false)
                StopPlay();
        }

        private void StopPlay()
        {
            play.Content = GResource.Play;
            play.Tag     = this.FindResource("iconplaysmall");

            m_audio.EndPlayStarted(Objects.PlaySetting.None);
        }

        private bool TestPlaying
        { get { return m_audio.WasSpeakerStarted && m_audio.Speaker.IsPlaying; } } // bylo spuštěno speaker

        /// <summary>
        /// A second click on the same button while the speaker plays acts as stop. Otherwise the
        /// button's name is remembered, and the button switches to its stop look only if
        /// SpeakerPlay returns true.
        /// </summary>
        private void StartPlay(string file, Button      b)
        {
            if (TestPlaying)
            {
                if (m_name == b.Name)
                {
                    StopPlay();
                    return;
                }
            }

            m_name = b.Name;

            if (m_audio.SpeakerPlay(this, file, PlaySetting.None))
            {
                b.Content = GResource.Stop;
                b.Tag     = this.FindResource("iconstop");
            }
        }

        private void ShowTime()
        {
            // The mm format shows only the minutes component, so 83.5 s shows as 01:23.500 and any
            // hours are dropped.
            playStart.Text     = string.Format("{0:mm\\:ss\\.fff}", Item.Start);
            playEnd.Text       = string.Format("{0:mm\\:ss\\.fff}", Item.End);
        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            // Save calls Reset only for an item that is not selected, while Save All always calls
            // it.
            if (!Item.IsSelected)
                Item.Reset();

            DialogResult = true;
            Close();
        }

        private void btSaveAll_Click(object sender, RoutedEventArgs e)
        {
            Item.Reset();
            DialogResult = true;
            Close();
        }

        private void start_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Thumb position is a fraction of range.Maximum scaled to the length: LowerValue 25 of
            // Maximum 100 on a 40 s item gives 10 s.
            var en = range.LowerValue / range.Maximum;
            var ts = TimeSpan.FromMilliseconds(Item.Length.TotalMilliseconds * en);
            SetStart(ts);
        }

        private void end_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var en = range.UpperValue / range.Maximum;
            var ts = TimeSpan.FromMilliseconds(Item.Length.TotalMilliseconds * en);
            SetEnd(ts);
        }

        private void SetStart(TimeSpan position)
        {
            if (position < TimeSpan.Zero)
                position = TimeSpan.Zero;

            // Start is kept within 0 to End.
            if (position > Item.End)
                position = Item.End;

            Item.Start = position;

            // The thumb is placed proportionally and falls back to 0 if that assignment throws.
            try   { range.LowerValue = Item.Start.TotalMilliseconds / Item.Length.TotalMilliseconds * range.Maximum; }
            catch { range.LowerValue = 0; }


            ShowTime();
        }

        private void SetEnd(TimeSpan position)
        {
            // End is kept within Start to Length. Start is checked last, so it wins if Start
            // exceeds Length.
            if (position > Item.Length)
                position = Item.Length;

            if (position < Item.Start)
                position = Item.Start;

            Item.End = position;

            try   { range.UpperValue = Item.End.TotalMilliseconds / Item.Length.TotalMilliseconds * range.Maximum; }
            catch { range.UpperValue = 0; }


            ShowTime();
        }

        /// <summary>
        /// The back buttons move Start earlier by 100 ms, 1 s and 10 s, and SetStart stops it at
        /// zero.
        /// </summary>
        private void back1_Click(object sender, RoutedEventArgs e)
        {
            SetStart(Item.Start.Subtract(new TimeSpan(0, 0, 0, 0, 100)));
        }

        private void back2_Click(object sender, RoutedEventArgs e)
        {
            SetStart(Item.Start.Subtract(new TimeSpan(0, 0, 0, 1)));
        }

        private void back3_Click(object sender, RoutedEventArgs e)
        {
            SetStart(Item.Start.Subtract(new TimeSpan(0, 0, 0, 10)));
        }

        /// <summary>
        /// The next buttons run in the opposite order, extending End by 10 s, 1 s and 100 ms,
        /// capped at Length.
        /// </summary>
        private void next1_Click(object sender, RoutedEventArgs e)
        {
            SetEnd(Item.End.Add(new TimeSpan(0, 0, 0, 10)));
        }

        private void next2_Click(object sender, RoutedEventArgs e)
        {
            SetEnd(Item.End.Add(new TimeSpan(0, 0, 0, 1)));
        }

        private void next3_Click(object sender, RoutedEventArgs e)
        {
            SetEnd(Item.End.Add(new TimeSpan(0, 0, 0, 0, 100)));
        }

        private void play_Click(object sender, RoutedEventArgs e)
        {
           StartPlay(Item.ToString(), sender as Button);
        }

       
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {

            DialogResult = false;
            Close();
        }

        private void volume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (m_waitForStart == false)
                {
                    volumeSpeaker.SelectionEnd = e.NewValue;
                    var val = (float)e.NewValue;
                    Item.Volume = val;
                    // The new volume is stored on Item and also applied to the speaker right away,
                    // followed by SetOutChannel.
                    m_audio.Speaker.RelativeVolume = val;
                    if (m_audio != null)
                    {
                        m_audio.Speaker.SetOutChannel();
                    }
                }
            }
            catch { }
            }
    }

}
