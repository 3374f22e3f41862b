/*
 * Lets an operator play one of five built-in warning recordings, or one of three configured custom
 * warnings, to the zones ticked in the window through the AudioGroup link. The buttons are
 * disabled while a play runs, and the link's PlayChanged event re-enables them when it stops. A
 * code given to the constructor is decoded after the first render to tick zones and start a play
 * on its own, and the end of that play closes the window. MQTT messages can close the window
 * during a play or ask for the custom warning names. Closing detaches both event handlers and
 * calls EndPlayStarted.
 */
using Rozhlas.Objects;
using Rozhlas.Resource;
using System;
using System.Windows;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowPlayWarning.xaml
    /// </summary>
    public partial class WindowPlayWarning : Window
    {
        private Setting m_setting;
        /// <summary>
        /// Holds whatever ResetPlayStarted returned. OnClosing pairs it with EndPlayStarted.
        /// </summary>
        private AudioGroup m_audio;
        /// <summary>
        /// Reused by every CheckZones call, so its Zone always reflects the checkbox states read
        /// most recently.
        /// </summary>
        private ZoneItem m_zones = new ZoneItem();
        private MQTTSubscriber m_mqttSubscriber;
        private string m_subscriberCode;
        /// <summary>
        /// True only while the current play was started from the subscriber code; the PlayChanged
        /// handler then closes the window when that play stops.
        /// </summary>
        private bool m_auto;
        /// <summary>
        /// Guards Window_ContentRendered so the subscriber code is played at most once.
        /// </summary>
        private bool m_first;

        public WindowPlayWarning(Setting setting, AudioGroup audio, MQTTSubscriber subscriber, string subscriberCode)
        {
            m_setting = setting;
            m_audio = audio.ResetPlayStarted();
            m_mqttSubscriber = subscriber;
            m_subscriberCode = subscriberCode;

            InitializeComponent();

            // An enabled custom warning shows its configured name, and a disabled one shows the
            // resource default. ButtonsState keeps a disabled one unclickable.
            playcustomWarning1.Content = m_setting.IsCustomWarning1 ? m_setting.CustomWarning1.Name : GResource.CustomWarning1;
            playcustomWarning2.Content = m_setting.IsCustomWarning2 ? m_setting.CustomWarning2.Name : GResource.CustomWarning2;
            playcustomWarning3.Content = m_setting.IsCustomWarning3 ? m_setting.CustomWarning3.Name : GResource.CustomWarning3;

            zones.Visibility = m_setting.IsZoneEnabled ? Visibility.Visible : Visibility.Collapsed;

            // Subscribed before the first play can start, so the stop of any play started from
            // this window re-enables the buttons.
            m_audio.Link.PlayChanged += m_audioLink_PlayChanged;

            ButtonsState(true);

            m_mqttSubscriber.OnMessage += M_mqttSubscriber_OnMessage;
        }

        private void M_mqttSubscriber_OnMessage(object sender, OnMessageEventArgs e)
        {
            try
            {
                if (!Dispatcher.CheckAccess())
                {
                    // The subscriber may raise events off the UI thread; the handler re-enters
                    // itself synchronously on the dispatcher thread before it touches controls or
                    // settings.
                    Dispatcher.Invoke(new MQTTSubscriber.OnMessageEventHandler(M_mqttSubscriber_OnMessage), sender, e);
                    return;
                }

                switch (MQTTSubscriber.DecodeCommand(e.Message))
                {
                    case MQTTSubscriber.STOP_COMMAND:
                        // The close is posted to run after this handler returns, and it happens
                        // only if the link is still playing when the posted callback runs.
                        System.Threading.SynchronizationContext.Current.Post((o) =>
                        {
                            if (m_audio.Link.IsPlaying)
                            {
                                try
                                {
                                    btExit_Click(btExit, null);
                                }
                                catch
                                {
                                }
                            }
                        }, null);
                        break;

                    case MQTTSubscriber.GET_CUSTOM_WARNINGS_NAME:
                        // Replies with the three names and their enabled flags joined by
                        // semicolons, for example GET_CUSTOM_WARNINGS;A;True;B;False;C;True,
                        // because bool formats as True or False.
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
            if (string.IsNullOrEmpty(code))
                return;

            // The four setters let the decoder tick z1 to z4 from the code, before the play
            // handler reads those boxes in CheckZones.
            string mqttCode = MQTTSubscriber.DecodeZones(code,
                (bool a) => { z1.IsChecked = a; },
                (bool a) => { z2.IsChecked = a; },
                (bool a) => { z3.IsChecked = a; },
                (bool a) => { z4.IsChecked = a; });
            switch (mqttCode)
            {
                case MQTTSubscriber.PLAY_FIRE_WARNING_COMMAND:
                    playfire_Click(playfire, null);
                    // Set after the click, so the end of a play stopped by this one doesn't close
                    // the window; a play that didn't start clears it after the switch.
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_WIND_WARNING_COMMAND:
                    playwind_Click(playwind, null);
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_WATER_WARNING_COMMAND:
                    playwater_Click(playwater, null);
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_CHEMICAL_WARNING_COMMAND:
                    playchemical_Click(playchemical, null);
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_RADIATION_WARNING_COMMAND:
                    playradix_Click(playradix, null);
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_CUSTOM1_WARNING_COMMAND:
                    playcustomWarning1_Click(playcustomWarning1, null);
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_CUSTOM2_WARNING_COMMAND:
                    playcustomWarning2_Click(playcustomWarning2, null);
                    m_auto = true;
                    break;

                case MQTTSubscriber.PLAY_CUSTOM3_WARNING_COMMAND:
                    playcustomWarning3_Click(playcustomWarning3, null);
                    m_auto = true;
                    break;
            }
            // Keeps m_auto only if a play actually started and is running. If CheckZones rejected
            // the zones, or the command matched no case, the window stays open and a later manual
            // play will not close it.
            m_auto &= m_audio.WasLinkStarted && m_audio.Link.IsPlaying;
        }

        private void m_audioLink_PlayChanged(object sender, PlayEventArgs e)
        {
            // Any stop re-enables the buttons, including the stop of an automatic play, before the
            // window closes.
            if (!e.Start)
            {
                ButtonsState(true);
            }

            try
            {
                // Exceptions thrown while closing from this event are swallowed so they do not
                // reach the raiser of PlayChanged.
                if (!e.Start && m_auto)
                {
                    btExit_Click(btExit, null);
                }
            }
            catch
            {
            }
        }

        private void ButtonsState(bool enabled)
        {
            // The five built-in buttons simply follow enabled. Each custom button also needs its
            // setting flag, so a disabled custom warning stays off even when enabled is true.
            playfire.IsEnabled = playchemical.IsEnabled = playradix.IsEnabled = playwater.IsEnabled = playwind.IsEnabled = enabled;
            playcustomWarning1.IsEnabled = enabled && m_setting.IsCustomWarning1;
            playcustomWarning2.IsEnabled = enabled && m_setting.IsCustomWarning2;
            playcustomWarning3.IsEnabled = enabled && m_setting.IsCustomWarning3;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Detached first, so a STOP or name request arriving during shutdown no longer reaches
            // this window.
            m_mqttSubscriber.OnMessage -= M_mqttSubscriber_OnMessage;

            m_audio.EndPlayStarted(PlaySetting.None);

            // Detached only after EndPlayStarted, so any PlayChanged raised during that call still
            // runs this window's handler.
            m_audio.Link.PlayChanged -= m_audioLink_PlayChanged;

            base.OnClosing(e);
        }

        private void btExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void zall_Click(object sender, RoutedEventArgs e)
        {
            z1.IsChecked = z2.IsChecked = z3.IsChecked = z4.IsChecked = true;
        }

        private bool CheckZones()
        {
            // Nullable Value would throw if a checkbox's IsChecked were null; that exception is
            // caught by the calling click handler and shown as an error.
            m_zones.SetZone(z1.IsChecked.Value, z2.IsChecked.Value, z3.IsChecked.Value, z4.IsChecked.Value);

            // When no zone counts as selected, the user gets an error dialog and the caller starts
            // nothing.
            bool status = m_zones.IsAnyZone(m_setting);
            if (!status)
            {
                Utils.DlgError(this, GResource.ErrorNoZoneSelected);
            }
            return status;
        }

        private void playcustomWarning1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    // The buttons are disabled before LinkPlay, so a second click cannot start an
                    // overlapping play; the catch below turns them back on if starting fails.
                    ButtonsState(false);

                    MessageItem item = (MessageItem)m_setting.CustomWarning1.Copy();
                    // Sends the configured custom warning only to the zones currently ticked.
                    item.Zone = m_zones.Zone;
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playcustomWarning2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    MessageItem item = (MessageItem)m_setting.CustomWarning2.Copy();
                    item.Zone = m_zones.Zone;
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playcustomWarning3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    MessageItem item = (MessageItem)m_setting.CustomWarning3.Copy();
                    item.Zone = m_zones.Zone;
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playfire_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    // Built-in warnings are mp3 files in the entry assembly's directory; a fire
                    // play uses fire.mp3 from that directory.
                    MessageItem item = new MessageItem
                    {
                        Name = GResource.ButtonFire,
                        FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "fire.mp3"),
                        Zone = m_zones.Zone
                    };
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playwater_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    MessageItem item = new MessageItem
                    {
                        Name = GResource.ButtonWater,
                        FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "water.mp3"),
                        Zone = m_zones.Zone
                    };
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playwind_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    MessageItem item = new MessageItem
                    {
                        Name = GResource.ButtonWind,
                        FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "wind.mp3"),
                        Zone = m_zones.Zone
                    };
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playchemical_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    MessageItem item = new MessageItem
                    {
                        Name = GResource.ButtonChemical,
                        FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "chemical.mp3"),
                        Zone = m_zones.Zone
                    };
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                // A failed start restores the buttons, because no PlayChanged stop will arrive to
                // do it.
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void playradix_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckZones())
                {
                    ButtonsState(false);

                    MessageItem item = new MessageItem
                    {
                        Name = GResource.ButtonRadix,
                        FilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "radiation.mp3"),
                        Zone = m_zones.Zone
                    };
                    m_audio.LinkPlay(this, item, PlaySetting.ShowControl, PlaySetting.None, true);
                }
            }
            catch (Exception ex)
            {
                ButtonsState(true);
                Utils.DlgError(this, ex);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!m_first)
            {
                m_first = true;
                // This runs after the first render, so the window is visible and its checkboxes
                // exist when DecodeZones ticks them.
                PlayBySubscriber(m_subscriberCode);
            }
        }
    }
}
