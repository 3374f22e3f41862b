/*
 * Runs service playback of an audio group to selected zones, started by the Play button or, once
 * after the window first renders, by a subscriber code that sets the zone checkboxes and triggers
 * play. The audio link's PlayChanged event disables Play while audio runs. MQTT messages can stop
 * playback by closing the window, or ask for the custom warning settings, which are sent back.
 * Closing the window removes both event handlers and ends the play session.
 */
using Rozhlas.Objects;
using Rozhlas.Resource;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowServiceMode.xaml
    /// </summary>
    public partial class WindowServiceMode : Window
    {
        private Setting m_setting;
        private AudioGroup m_audio;
        private MQTTSubscriber m_mqttSubscriber;
        private string m_subscriberCode;
        private ServicePlayListItem m_servicePlay;
        private bool m_first = false;

        public WindowServiceMode(Setting setting, AudioGroup audio, MQTTSubscriber subscriber, string subscriberCode)
        {
            m_setting = setting;
            // The service item on the next line is built from the group returned here, so this
            // call must come first.
            m_audio = audio.ResetPlayStarted();
            m_servicePlay = new ServicePlayListItem(m_audio);
            m_mqttSubscriber = subscriber;
            m_subscriberCode = subscriberCode;

            InitializeComponent();

            zones.Visibility = m_setting.IsZoneEnabled ? Visibility.Visible : Visibility.Collapsed;

            // Both handlers attached in this constructor are detached in OnClosing, so the link
            // and the subscriber stop calling into the closed window.
            m_audio.Link.PlayChanged += m_audioLink_PlayChanged;
            ButtonsState(true);

            m_mqttSubscriber.OnMessage += M_mqttSubscriber_OnMessage;
        }

        private void M_mqttSubscriber_OnMessage(object sender, OnMessageEventArgs e)
        {
            try
            {
                // Messages can arrive on a non-UI thread; the handler re-runs itself synchronously
                // on the dispatcher, so the switch below always runs on the UI thread.
                if(!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(new MQTTSubscriber.OnMessageEventHandler(M_mqttSubscriber_OnMessage), sender, e);
                    return;
                }

                switch (MQTTSubscriber.DecodeCommand(e.Message))
                {
                    case MQTTSubscriber.STOP_COMMAND:
                        // Posting defers the close until after this handler returns, and the
                        // window closes only if the link is still playing when the posted callback
                        // runs.
                        SynchronizationContext.Current.Post((o) =>
                            {
                                if ( m_audio.Link.IsPlaying )
                                {
                                    try
                                    {
                                        btExit_Click(btExit, null);
                                    }
                                    catch { }
                                }
                            },
                            null);
                        break;
                    case MQTTSubscriber.GET_CUSTOM_WARNINGS_NAME:
                        // The reply is semicolon-separated: the command name, then the name and
                        // enabled flag of each of the three custom warnings in order.
                        m_mqttSubscriber.Send(m_setting.MQTTServerTopic, $"GET_CUSTOM_WARNINGS;{m_setting.CustomWarning1.Name};{m_setting.IsCustomWarning1};{m_setting.CustomWarning2.Name};{m_setting.IsCustomWarning2};{m_setting.CustomWarning3.Name};{m_setting.IsCustomWarning3}");
                        break;
                }
            }
            catch 
            { 
            }
        }
        private void PlayBySubscriber(string code)
        {
            if ( String.IsNullOrEmpty(code) )
            {
                return;
            }

            // Each callback sets one of the four zone checkboxes, and the click call below then
            // takes the same validation and play path as a button press.
            MQTTSubscriber.DecodeZones(code, 
                (a) => { z1.IsChecked = a; }, 
                (a) => { z2.IsChecked = a; }, 
                (a) => { z3.IsChecked = a; }, 
                (a) => { z4.IsChecked = a; } );

            playService_Click(playService, null);
        }
        private void m_audioLink_PlayChanged(object sender, PlayEventArgs e)
        {
            // Play is disabled when playback starts and enabled again when it ends.
            ButtonsState(!e.Start);
        }
        private void ButtonsState(bool enabled)
        {
            playService.IsEnabled = enabled;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            m_mqttSubscriber.OnMessage -= M_mqttSubscriber_OnMessage;
            // Every close path, whether the Exit button, an MQTT stop or the window frame, ends
            // the play session with the relay-closing setting.
            m_audio.EndPlayStarted(PlaySetting.CloseRelay);
            m_audio.Link.PlayChanged -= m_audioLink_PlayChanged;
            base.OnClosing(e);
        }
        private void btExit_Click(object sender, RoutedEventArgs e)
        {
           Close();
        }
        private void zall_Click(object sender, RoutedEventArgs e)
        {
            CheckBox[] all = new CheckBox[] { z1, z2, z3, z4 };

            for ( int i=0; i < all.Length;i++)
            {
                all[i].IsChecked = true;
            }
        }

        private bool CheckZones()
        {
            // The checkbox states are stored in the service item before validation, so a later
            // LinkPlay call uses exactly these zones.
            m_servicePlay.SetZone(new bool[] { z1.IsChecked.Value, z2.IsChecked.Value, z3.IsChecked.Value, z4.IsChecked.Value });

            bool r = m_servicePlay.IsAnyZone(m_setting);

            if ( !r )
            {
                Utils.DlgError(this, GResource.ErrorNoZoneSelected);
            }

            return r;
        }

        private void playService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ( CheckZones())
                {

                    ButtonsState(false);
                    // With nothing to play no end event comes, so Play is enabled again here.
                    if (!m_audio.LinkPlay(this, m_servicePlay, PlaySetting.ShowControl, PlaySetting.None, true))
                        ButtonsState(true);
                }
            }
            catch ( System.Exception ex )
            {
                // After an exception no end event is expected, so Play is enabled again here.
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ContentRendered can fire more than once; the flag limits the subscriber-triggered
            // play to the first render.
            if (!m_first)
            {
                m_first = true;
                PlayBySubscriber(m_subscriberCode);
            }
        }
    }
}
