/*
 * Runs the modal settings dialog. The constructor fills every control from the settings object it
 * is given (m_setting) and builds a separate working Setting. Save copies the controls back into
 * that working Setting, and the caller reads the result from Setting once DialogResult is true.
 * Sound slots are the two signatures, three custom warnings, the service record and the bell
 * sounds of each ring hour; each is picked from a file and trimmed in a cut dialog, or recorded,
 * and stored as a MessageFile string. All play buttons share one toggle through StartPlay and
 * StopPlay, which also reacts to the speaker's PlayChanged event. Bell hours are edited in place
 * in Setting.Rings: ringmode_SelectionChanged loads one hour into the controls while m_offSetRing
 * is raised, and SaveCurrentRing writes them back only when that flag is down.
 */
using EvsaTix.Objects;
using Rozhlas.Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Rozhlas.Resource;
using System.IO;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowSetting.xaml
    /// </summary>
    public partial class WindowSetting : Window
    {
        /// <summary>
        /// The settings handed in by the caller; the dialog reads them but writes all edits to the
        /// Setting property instead.
        /// </summary>
        private Setting m_setting;
        /// <summary>
        /// Shared audio object from the caller, used for previewing sounds through its speaker and
        /// for recording and cutting.
        /// </summary>
        private AudioGroup m_audio;
        private Licence m_licence;
        /// <summary>
        /// Only read when cleaning the library, to keep sounds that playlist items and their
        /// signatures still refer to.
        /// </summary>
        private PlayList m_playList;
        private WindowDocument m_lastDocumentOpen;

        /// <summary>
        /// Name of the button whose sound was last started, so a second click on the same button
        /// stops playback instead of restarting it.
        /// </summary>
        private string m_name = string.Empty;
        /// <summary>
        /// Full MessageFile string of the bell-before sound of the ring hour now shown; the text
        /// box next to it shows only the file path.
        /// </summary>
        private string m_ringBeforeHidden = string.Empty;
        /// <summary>
        /// Same as m_ringBeforeHidden, for the bell-after sound of the shown ring hour.
        /// </summary>
        private string m_ringAfterHidden = string.Empty;
        /// <summary>
        /// Raised while ringmode_SelectionChanged pushes an hour's values into the controls, so the
        /// change handlers those writes fire do not call SaveCurrentRing with half-loaded values.
        /// </summary>
        private volatile bool m_offSetRing = false;

        /// <summary>
        /// Working copy that this dialog builds and edits; after the dialog closes with true it
        /// holds the result, or fresh defaults after a reset, or the settings loaded from a file.
        /// </summary>
        public Setting Setting { get; set; }
        /// <summary>
        /// Takes the live settings, audio, licence and playlist, fills all controls and prepares
        /// the working Setting. Only the sound slots and the rings are copied into Setting here;
        /// the other fields reach it later through Save.
        /// </summary>
        public WindowSetting(Setting setting, AudioGroup audio, Licence licence, PlayList playList)
        {
            m_setting = setting;
            m_audio = audio;
            m_licence = licence;
            m_playList = playList;
            Setting = new Setting();
            InitializeComponent();

            // Clears any earlier play-started state, then subscribes so a stop reported by the
            // speaker resets the play buttons; StopPlay gives every button its initial Play label
            // and icon.
            m_audio.ResetPlayStarted();
            m_audio.Speaker.PlayChanged += m_audio_PlayChanged;
            StopPlay();

            libraryPath.Text = m_setting.PathLibrary;
            copyToLibrary.IsChecked = m_setting.CopyToLibrary;
            fullScreen.IsChecked = m_setting.FullScreen;
            linkoutleft.IsChecked = m_setting.IsLinkLeft;
            linkandspeaker.IsChecked = m_setting.IsLinkAndSpeaker;
            internetWarning.IsChecked = m_setting.CheckInternetConnection;
            volumeLinkOut.Value = m_setting.VolumeLink;
            zoneRequired.IsChecked = m_setting.IsZoneEnabled;


            // Ranges are set before the values are assigned below, because a Slider coerces Value
            // into its range. With the default range, a threshold of -20 would be lifted to the
            // minimum. Each chained assignment sets Minimum first and then starts the highlighted
            // selection at it.
            Threshold.SelectionStart = Threshold.Minimum = -60;
            Threshold.Maximum = 0;

            Ratio.SelectionStart = Ratio.Minimum = 1;
            Ratio.Maximum = 100;

            Attack.SelectionStart = Attack.Minimum = 0.01f;
            Attack.Maximum = 500;

            Release.SelectionStart = Release.Minimum = 50;
            Release.Maximum = 3000;

            Gain.SelectionStart = Gain.Minimum = -60;
            Gain.Maximum = 40;

            Predelay.SelectionStart = Predelay.Minimum = 0;
            Predelay.Maximum = 4;

            compressorenabled.IsChecked = m_setting.LinkParams.Compressor.Enabled;
            Threshold.Value = m_setting.LinkParams.Compressor.Threshold;
            Ratio.Value = m_setting.LinkParams.Compressor.Ratio;
            Attack.Value = m_setting.LinkParams.Compressor.Attack;
            Release.Value = m_setting.LinkParams.Compressor.Release;
            Gain.Value = m_setting.LinkParams.Compressor.Gain;
            Predelay.Value = m_setting.LinkParams.Compressor.Predelay;


            equalizerenabled.IsChecked = m_setting.LinkParams.Equalizer.Enabled;

            // The fifteen equalizer bands map to Values[0] through Values[14] in ascending
            // frequency order; Save writes them back with the same indexes.
            Hz25.Value = m_setting.LinkParams.Equalizer.Values[0];
            Hz40.Value = m_setting.LinkParams.Equalizer.Values[1];
            Hz63.Value = m_setting.LinkParams.Equalizer.Values[2];
            Hz100.Value = m_setting.LinkParams.Equalizer.Values[3];
            Hz160.Value = m_setting.LinkParams.Equalizer.Values[4];
            Hz250.Value = m_setting.LinkParams.Equalizer.Values[5];
            Hz400.Value = m_setting.LinkParams.Equalizer.Values[6];
            Hz630.Value = m_setting.LinkParams.Equalizer.Values[7];
            Hz1000.Value = m_setting.LinkParams.Equalizer.Values[8];
            Hz1600.Value = m_setting.LinkParams.Equalizer.Values[9];
            Hz2500.Value = m_setting.LinkParams.Equalizer.Values[10];
            Hz4000.Value = m_setting.LinkParams.Equalizer.Values[11];
            Hz6300.Value = m_setting.LinkParams.Equalizer.Values[12];
            Hz10000.Value = m_setting.LinkParams.Equalizer.Values[13];
            Hz16000.Value = m_setting.LinkParams.Equalizer.Values[14];

            // The stored value is a MessageFile string. Setting keeps its normalised ToString
            // form, while the text box shows only its FilePath.
            MessageFile mf = new MessageFile(m_setting.SignatureBefore);
            Setting.SignatureBefore = mf.ToString();
            signatureBefore.Text = mf.FilePath;

            mf = new MessageFile(m_setting.SignatureAfter);
            Setting.SignatureAfter = mf.ToString();
            signatureAfter.Text = mf.FilePath;

            mf = new MessageFile(m_setting.CustomWarning1.FilePath);
            // The custom warnings are copied with Copy, so the microphone handlers below can
            // change Setting's items in place without touching m_setting.
            Setting.CustomWarning1 = m_setting.CustomWarning1.Copy() as MessageItem;
            customWarning1.Text = mf.FilePath;
            // The label shows the item's own name when the slot is in use (IsCustomWarning1),
            // otherwise the default caption from the resources.
            textCustomWarning1.Content = Setting.IsCustomWarning1 ? Setting.CustomWarning1.Name : GResource.CustomWarning1;

            mf = new MessageFile(m_setting.CustomWarning2.FilePath);
            Setting.CustomWarning2 = m_setting.CustomWarning2.Copy() as MessageItem;
            customWarning2.Text = mf.FilePath;
            textCustomWarning2.Content = Setting.IsCustomWarning2 ? Setting.CustomWarning2.Name : GResource.CustomWarning2;

            mf = new MessageFile(m_setting.CustomWarning3.FilePath);
            Setting.CustomWarning3 = m_setting.CustomWarning3.Copy() as MessageItem;
            customWarning3.Text = mf.FilePath;
            textCustomWarning3.Content = Setting.IsCustomWarning3 ? Setting.CustomWarning3.Name : GResource.CustomWarning3;

            foreach (var item in GResource.Languages.Split(';'))
                language.Items.Add(item);
            foreach (var item in GResource.Themes.Split(';'))
                theme.Items.Add(item);

            // Both device lists are filled from the same enumeration, so a combo index equals the
            // position in this list. Save relies on this when it maps the selection back to a
            // DeviceID.
            var devices = Audio.GetAudioOutDevices();
            foreach (var item in devices)
            {
                speakerDeviceId.Items.Add(item.Name);
                linkDeviceId.Items.Add(item.Name);
            }
            foreach (var item in SerialPort.GetPortNames())
                zoneCOM.Items.Add(item);
            // Offers 0 to 60 as int items. Setting SelectedItem later matches the stored int by
            // value; a stored value outside this range leaves the combo without a selection.
            for (int i = 0; i < 61; i++)
                recordstartsin.Items.Add(i);
            for (int i = 0; i < 61; i++)
                playtolinkstartsin.Items.Add(i);

            foreach (var item in m_setting.Rings.Modes)
                ringmode.Items.Add(item.Name);

            // The hour combo gets one entry per hour slot of the first mode, so every mode is
            // taken to have as many hour slots as Modes[0]. Modes must not be empty.
            for (int i = 0; i < m_setting.Rings.Modes[0].Hours.Length; i++)
                ringhour.Items.Add(i);

            // Items are two-digit strings, so a combo's SelectedIndex equals the hour (0 to 23) or
            // minute (0 to 59) it shows; the ring code converts between TimeSpan parts and indexes
            // this way.
            for (int i = 0; i <= 23; i++)
            {
                hourstart.Items.Add(String.Format("{0:d2}", i));
                hourend.Items.Add(String.Format("{0:d2}", i));
            }
            for (int i = 0; i < 60; i++)
            {
                minutestart.Items.Add(String.Format("{0:d2}", i));
                minuteend.Items.Add(String.Format("{0:d2}", i));
            }

            for (int i = 0; i <= 20; i++)
                insertServiceRecordAfter.Items.Add(i);

            language.SelectedIndex = m_setting.LanguageID;
            theme.SelectedIndex = m_setting.ThemeID;
            zoneCOM.SelectedItem = m_setting.ZoneCOM;
            recordstartsin.SelectedItem = m_setting.RecordStarstIn;
            playtolinkstartsin.SelectedItem = m_setting.PlayToLinkStarstIn;
            // index starts at 0, so a speaker device that is no longer present selects the first
            // device. If the link device is not found, index keeps the value set for the speaker.
            int index = 0;

            var device = devices.FirstOrDefault(p => p.DeviceID == m_setting.DeviceIDSpeaker);
            if (device != null)
                index = device.Index;
            if (speakerDeviceId.Items.Count > 0)
                speakerDeviceId.SelectedIndex = index;

            device = devices.FirstOrDefault(p => p.DeviceID == m_setting.DeviceIDLink);
            if (device != null)
                index = device.Index;
            if (linkDeviceId.Items.Count > 0)
                linkDeviceId.SelectedIndex = index;

            // Must come before ringmode is selected, because loading a ring hour reads from
            // Setting.Rings, not from m_setting.
            Setting.Rings.Copy(m_setting.Rings);
            ringsenabled.IsChecked = m_setting.Rings.Enabled;

            z1.IsChecked = m_setting.Rings.IsZone1;
            z2.IsChecked = m_setting.Rings.IsZone2;
            z3.IsChecked = m_setting.Rings.IsZone3;
            z4.IsChecked = m_setting.Rings.IsZone4;

            ActivateDeactivateZones();

            ringMonday.IsChecked = m_setting.Rings.IsMonday;
            ringTuesday.IsChecked = m_setting.Rings.IsTuesday;
            ringWednesday.IsChecked = m_setting.Rings.IsWednesday;
            ringThursday.IsChecked = m_setting.Rings.IsThursday;
            ringFriday.IsChecked = m_setting.Rings.IsFriday;
            ringSaturday.IsChecked = m_setting.Rings.IsSaturday;
            ringSunday.IsChecked = m_setting.Rings.IsSunday;

            // If ringmode_SelectionChanged runs at this point, its guard skips loading because
            // ringhour has no selection yet; ringhour is selected on the next line.
            ringmode.SelectedIndex = m_setting.Rings.Selected;
            ringhour.SelectedIndex = 0;

            servicelibraryPath.Text = m_setting.ServicePathLibrary;
            volumeServiceLinkOut.Value = m_setting.ServiceModeVolumeLink;
            insertServiceRecordAfter.SelectedItem = m_setting.InsetServiceRecordAfter;
            // Service record: the normalised string goes to Setting and the text box shows only
            // the path, as with the signatures.
            mf = new MessageFile(m_setting.ServiceRecord);
            Setting.ServiceRecord = mf.ToString();
            serviceRecord.Text = mf.FilePath;

            mqttServerUrl.Text = m_setting.MQTTServerUrl;
            mqttServerTopic.Text = m_setting.MQTTServerTopic;
            mqttServerLogin.Text = m_setting.MQTTServerLogin;
            mqttServerPassword.Text = m_setting.MQTTServerPassword;
            // The port is shown as text; Save parses it back and falls back to 0.
            mqttServerPort.Text = m_setting.MQTTServerPort.ToString();
            mqttServerTLS.IsChecked = m_setting.MQTTServerUseTLS;

            SetDemoRegister();
        }
        /// <summary>
        /// Stops any preview and unsubscribes before closing, so the caller's speaker, which
        /// outlives this window, no longer calls into it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            StopPlay();
            m_audio.Speaker.PlayChanged -= m_audio_PlayChanged;
            base.OnClosing(e);
        }
        /// <summary>
        /// The button is visible only while the licence is in demo mode, where its caption offers
        /// registration.
        /// </summary>
        private void SetDemoRegister()
        {
            btDemo.Visibility = m_licence.IsDemo ? Visibility.Visible : Visibility.Collapsed;
            btDemo.Content = m_licence.IsDemo ? GResource.RegisterFullVersion : GResource.Demo;
        }
        /// <summary>
        /// Only stop notifications matter here; a start is already reflected by StartPlay when it
        /// relabels the button.
        /// </summary>
        private void m_audio_PlayChanged(object sender, PlayEventArgs e)
        {
            if (!e.Start)
                StopPlay();
        }
        /// <summary>
        /// Puts all eight play buttons back to the Play caption and small play icon, whichever one
        /// was playing, and clears the audio object's play-started state.
        /// </summary>
        private void StopPlay()
        {
            playService.Content = playRingAfter.Content = playRingBefore.Content = playBefore.Content = playAfter.Content = playcustomWarning1.Content = 
            playcustomWarning2.Content = playcustomWarning3.Content = GResource.Play;
            playService.Tag = playRingAfter.Tag = playRingBefore.Tag = playBefore.Tag = playAfter.Tag = playcustomWarning1.Tag =
            playcustomWarning2.Tag = playcustomWarning3.Tag = FindResource("iconplaysmall");
            m_audio.EndPlayStarted(PlaySetting.None);
        }
        /// <summary>
        /// True only when playback was started through m_audio and the speaker is still playing.
        /// </summary>
        private bool TestPlaying
        {
            get { return m_audio.WasSpeakerStarted && m_audio.Speaker.IsPlaying; }
        }
        /// <summary>
        /// Toggles a preview for button b. A click on the button that is playing stops it.
        /// Otherwise the button name is remembered and the file is played, and the button turns
        /// into a Stop button only if SpeakerPlay reports success. The file can be a MessageFile
        /// string or a MessageItem.
        /// </summary>
        private void StartPlay(object file, Button b)
        {
            if (TestPlaying && m_name == b.Name)
            {
                StopPlay();
            }
            else
            {
                m_name = b.Name;
                if (m_audio.SpeakerPlay(this, file, PlaySetting.None))
                {
                    b.Content = GResource.Stop;
                    b.Tag = FindResource("iconstop");
                }
            }
        }
        /// <summary>
        /// Copies the controls into Setting before setting DialogResult, which ends the modal
        /// dialog with a result the caller acts on.
        /// </summary>
        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            Save();
            DialogResult = true;
        }
        /// <summary>
        /// Reads every control into Setting. The ring hours are not read here, because
        /// SaveCurrentRing already wrote them into Setting.Rings while they were edited. The casts
        /// of the int combos need a selected item.
        /// </summary>
        private void Save()
        {
            Setting.PathLibrary = libraryPath.Text;
            Setting.CopyToLibrary = copyToLibrary.IsChecked.Value;
            Setting.FullScreen = fullScreen.IsChecked.Value;
            Setting.IsLinkLeft = linkoutleft.IsChecked.Value;
            Setting.IsLinkAndSpeaker = linkandspeaker.IsChecked.Value;
            Setting.CheckInternetConnection = internetWarning.IsChecked.Value;
            Setting.VolumeLink = (float)volumeLinkOut.Value;
            Setting.IsZoneEnabled = zoneRequired.IsChecked.Value;
            Setting.ZoneCOM = zoneCOM.SelectedItem as string;
            Setting.LinkParams.Compressor.Enabled = compressorenabled.IsChecked.Value;
            Setting.LinkParams.Compressor.Threshold = (float)Threshold.Value;
            Setting.LinkParams.Compressor.Ratio = (float)Ratio.Value;
            Setting.LinkParams.Compressor.Attack = (float)Attack.Value;
            Setting.LinkParams.Compressor.Release = (float)Release.Value;
            Setting.LinkParams.Compressor.Gain = (float)Gain.Value;
            Setting.LinkParams.Compressor.Predelay = (float)Predelay.Value;

            Setting.LinkParams.Equalizer.Enabled = equalizerenabled.IsChecked.Value;
            Setting.LinkParams.Equalizer.Values[0] = Hz25.Value;
            Setting.LinkParams.Equalizer.Values[1] = Hz40.Value;
            Setting.LinkParams.Equalizer.Values[2] = Hz63.Value;
            Setting.LinkParams.Equalizer.Values[3] = Hz100.Value;
            Setting.LinkParams.Equalizer.Values[4] = Hz160.Value;
            Setting.LinkParams.Equalizer.Values[5] = Hz250.Value;
            Setting.LinkParams.Equalizer.Values[6] = Hz400.Value;
            Setting.LinkParams.Equalizer.Values[7] = Hz630.Value;
            Setting.LinkParams.Equalizer.Values[8] = Hz1000.Value;
            Setting.LinkParams.Equalizer.Values[9] = Hz1600.Value;
            Setting.LinkParams.Equalizer.Values[10] = Hz2500.Value;
            Setting.LinkParams.Equalizer.Values[11] = Hz4000.Value;
            Setting.LinkParams.Equalizer.Values[12] = Hz6300.Value;
            Setting.LinkParams.Equalizer.Values[13] = Hz10000.Value;
            Setting.LinkParams.Equalizer.Values[14] = Hz16000.Value;

            Setting.RecordStarstIn = (int)recordstartsin.SelectedItem;
            Setting.PlayToLinkStarstIn = (int)playtolinkstartsin.SelectedItem;
            Setting.LanguageID = language.SelectedIndex;
            Setting.ThemeID = theme.SelectedIndex;
            // Devices are enumerated again and the selected index is used as a position. A
            // selection outside the list leaves the DeviceID that Setting already holds.
            var devices = Audio.GetAudioOutDevices();
            if (speakerDeviceId.SelectedIndex >= 0 && speakerDeviceId.SelectedIndex < devices.Count)
                Setting.DeviceIDSpeaker = devices[speakerDeviceId.SelectedIndex].DeviceID;
            if (linkDeviceId.SelectedIndex >= 0 && linkDeviceId.SelectedIndex < devices.Count)
                Setting.DeviceIDLink = devices[linkDeviceId.SelectedIndex].DeviceID;


            Setting.Rings.Enabled = ringsenabled.IsChecked.Value;
            Setting.Rings.Selected = ringmode.SelectedIndex;
            // Days are passed Monday to Sunday, and zones 1 to 4, in the same order the
            // constructor read them.
            Setting.Rings.SetDays(ringMonday.IsChecked.Value, ringTuesday.IsChecked.Value, ringWednesday.IsChecked.Value, ringThursday.IsChecked.Value,
                ringFriday.IsChecked.Value, ringSaturday.IsChecked.Value, ringSunday.IsChecked.Value);
            Setting.Rings.SetZone(z1.IsChecked.Value, z2.IsChecked.Value, z3.IsChecked.Value, z4.IsChecked.Value);

            Setting.ServicePathLibrary = servicelibraryPath.Text;
            Setting.ServiceModeVolumeLink = (float)volumeServiceLinkOut.Value;
            Setting.InsetServiceRecordAfter = (int)insertServiceRecordAfter.SelectedItem;

            Setting.MQTTServerUrl = mqttServerUrl.Text;
            Setting.MQTTServerTopic = mqttServerTopic.Text;
            Setting.MQTTServerLogin = mqttServerLogin.Text;
            Setting.MQTTServerPassword = mqttServerPassword.Text;
            // Defaults to 0 and is replaced only by a valid integer: "1883" gives 1883, while an
            // empty or non-numeric text gives 0.
            Setting.MQTTServerPort = 0;
            if (int.TryParse(mqttServerPort.Text, out int port))
                Setting.MQTTServerPort = port;
            Setting.MQTTServerUseTLS = mqttServerTLS.IsChecked.Value;
        }
        /// <summary>
        /// Leaves Setting unused; the caller sees false.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// Keeps the current path when the folder dialog returns null.
        /// </summary>
        private void btChooseLibraryPath_Click(object sender, RoutedEventArgs e)
        {
            var path = Utils.DlgFolderChoose(this);
            if (path != null)
                libraryPath.Text = path;
        }
        private void btChooseServiceLibraryPath_Click(object sender, RoutedEventArgs e)
        {
            var path = Utils.DlgFolderChoose(this);
            if (path != null)
                servicelibraryPath.Text = path;
        }

        /// <summary>
        /// Highlights the track from 0 to the new value, whatever its sign.
        /// </summary>
        private void compressor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            (sender as Slider).SelectionStart = 0;
            (sender as Slider).SelectionEnd = e.NewValue;
        }
        /// <summary>
        /// Highlights the span between 0 and the value: 6 gives a selection from 0 to 6, and -12
        /// gives a selection from -12 to 0, so the selection start always stays below its end.
        /// </summary>
        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var s = sender as Slider;
            if (e.NewValue >= 0)
            {
                s.SelectionStart = 0;
                s.SelectionEnd = e.NewValue;
            }
            else
            {
                s.SelectionStart = e.NewValue;
                s.SelectionEnd = 0;
            }
        }


        /// <summary>
        /// Pick, then trim: a cancelled file dialog (empty name) or a cancelled cut (null) leaves
        /// the slot unchanged. The text box shows the picked path, while Setting stores the string
        /// of the cut result.
        /// </summary>
        private void fileAfter_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    signatureAfter.Text = fileName;
                    Setting.SignatureAfter = mf.ToString();
                }
            }
        }
        /// <summary>
        /// Errors from playback are shown in an error dialog and do not leave this handler.
        /// </summary>
        private void playAfter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(Setting.SignatureAfter, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }
        private void fileBefore_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    signatureBefore.Text = fileName;
                    Setting.SignatureBefore = mf.ToString();
                }
            }
        }
        private void playBefore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(Setting.SignatureBefore, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }

        /// <summary>
        /// Like the signature pickers, but also asks for a display name and replaces the whole
        /// MessageItem, then refreshes the caption label.
        /// </summary>
        private void filecustomWarning1_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    var name = DlgEnterText(GResource.EnterNameOfItem);
                    customWarning1.Text = fileName;
                    Setting.CustomWarning1 = new MessageItem() { Name = name, FilePath = mf.ToString() };
                    textCustomWarning1.Content = Setting.IsCustomWarning1 ? Setting.CustomWarning1.Name : GResource.CustomWarning1;
                }
            }
        }
        private void playcustomWarning1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(Setting.CustomWarning1, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }
        private void filecustomWarning2_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    var name = DlgEnterText(GResource.EnterNameOfItem);
                    customWarning2.Text = fileName;
                    Setting.CustomWarning2 = new MessageItem() { Name = name, FilePath = mf.ToString() };
                    textCustomWarning2.Content = Setting.IsCustomWarning2 ? Setting.CustomWarning2.Name : GResource.CustomWarning2;
                }
            }
        }
        private void playcustomWarning2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(Setting.CustomWarning2, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }
        private void filecustomWarning3_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    var name = DlgEnterText(GResource.EnterNameOfItem);
                    customWarning3.Text = fileName;
                    Setting.CustomWarning3 = new MessageItem() { Name = name, FilePath = mf.ToString() };
                    textCustomWarning3.Content = Setting.IsCustomWarning3 ? Setting.CustomWarning3.Name : GResource.CustomWarning3;
                }
            }
        }
        private void playcustomWarning3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(Setting.CustomWarning3, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }

        /// <summary>
        /// Shows a countdown of RecordStarstIn, records into a temporary file, asks for a name and
        /// copies the recording into the library under that name. The copy happens inside the using
        /// block, while the temporary object is still alive. Unlike the file picker, it edits the
        /// existing MessageItem in place.
        /// </summary>
        private void microphonecustomWarning1_Click(object sender, RoutedEventArgs e)
        {
            Utils.DlgCountdown(this, GResource.RecordStartsIn, m_setting.RecordStarstIn);
            using (var fileName = TemporaryObject.CreateFile(true))
            {
                DlgRecord(fileName.Path);
                var name = DlgEnterText(GResource.EnterNameOfItem);
                var localFileName = new MessageFile(Utils.CopyLocal(m_setting, fileName.Path, true, name));
                customWarning1.Text = localFileName.FilePath;
                Setting.CustomWarning1.Name = name;
                Setting.CustomWarning1.FilePath = localFileName.ToString();
                textCustomWarning1.Content = Setting.IsCustomWarning1 ? Setting.CustomWarning1.Name : GResource.CustomWarning1;
            }
        }
        private void microphonecustomWarning2_Click(object sender, RoutedEventArgs e)
        {
            Utils.DlgCountdown(this, GResource.RecordStartsIn, m_setting.RecordStarstIn);
            using (var fileName = TemporaryObject.CreateFile(true))
            {
                DlgRecord(fileName.Path);
                var name = DlgEnterText(GResource.EnterNameOfItem);
                var localFileName = new MessageFile(Utils.CopyLocal(m_setting, fileName.Path, true, name));
                customWarning2.Text = localFileName.FilePath;
                Setting.CustomWarning2.Name = name;
                Setting.CustomWarning2.FilePath = localFileName.ToString();
                textCustomWarning2.Content = Setting.IsCustomWarning2 ? Setting.CustomWarning2.Name : GResource.CustomWarning2;
            }
        }
        private void microphonecustomWarning3_Click(object sender, RoutedEventArgs e)
        {
            Utils.DlgCountdown(this, GResource.RecordStartsIn, m_setting.RecordStarstIn);
            using (var fileName = TemporaryObject.CreateFile(true))
            {
                DlgRecord(fileName.Path);
                var name = DlgEnterText(GResource.EnterNameOfItem);
                var localFileName = new MessageFile(Utils.CopyLocal(m_setting, fileName.Path, true, name));
                customWarning3.Text = localFileName.FilePath;
                Setting.CustomWarning3.Name = name;
                Setting.CustomWarning3.FilePath = localFileName.ToString();
                textCustomWarning3.Content = Setting.IsCustomWarning3 ? Setting.CustomWarning3.Name : GResource.CustomWarning3;
            }
        }

        /// <summary>
        /// Shows a modal text prompt centred horizontally on this window's screen, with its bottom
        /// edge at the screen's vertical middle. On a screen 1080 high at top 0, a prompt 200 high
        /// gets Top 340. Returns the trimmed text, whichever way the prompt was closed.
        /// </summary>
        private string DlgEnterText(string desc, string defText = null)
        {
            WindowEnterText w = new WindowEnterText(desc, defText);
            var rect = Utils.GetScreen(this, m_setting);
            w.Left = rect.Left + (rect.Width - w.Width) / 2;
            w.Top = rect.Top + (rect.Height / 2) - w.Height;
            w.Owner = this;
            w.ShowDialog();
            return w.textbox.Text.Trim();
        }
        /// <summary>
        /// Opens the modal recorder that writes to filePath; returns once the user closes it.
        /// </summary>
        private void DlgRecord(string filePath)
        {
            var w = new WindowRecord(m_audio, filePath, m_lastDocumentOpen);
            w.Owner = this;
            w.ShowDialog();
        }

        /// <summary>
        /// Same pick-and-trim flow as the signatures, for the service record.
        /// </summary>
        private void fileService_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    serviceRecord.Text = fileName;
                    Setting.ServiceRecord = mf.ToString();
                }
            }
        }
        private void playService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(Setting.ServiceRecord, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }
        /// <summary>
        /// In demo mode it opens registration, otherwise it resets the licence. Either way the
        /// button is refreshed afterwards, also after an error.
        /// </summary>
        private void btDemo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_licence.IsDemo)
                    Utils.DlgRegistration(this, m_setting, m_licence);
                else
                    m_licence.Reset();
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
            SetDemoRegister();
        }
        /// <summary>
        /// Deletes every sound in the library folder that nothing references. References are the
        /// signatures, custom warnings, service record and bell sounds in m_setting, plus every item
        /// and signature in the playlist. Paths are compared case-insensitively.
        /// </summary>
        private void btCleanLib_Click(object sender, RoutedEventArgs e)
        {
            // Runs only after confirmation, with a wait window that is closed after the work, even
            // when an error was caught.
            if (Utils.DlgYesNo(this, GResource.QuestionCleanLib))
            {
                Window w = Utils.DlgWait(this);
                try
                {
                    // References come from m_setting and the playlist, not from edits made in this
                    // dialog and not yet saved. A slot is counted only when its Is... flag is set,
                    // while every ring hour's two sounds are added unconditionally.
                    List<MessageFile> references = new List<MessageFile>(10);
                    if (m_setting.IsSignatureBefore)
                        references.Add(new MessageFile(m_setting.SignatureBefore));
                    if (m_setting.IsSignatureAfter)
                        references.Add(new MessageFile(m_setting.SignatureAfter));
                    if (m_setting.IsCustomWarning1)
                        references.Add(new MessageFile(m_setting.CustomWarning1.FilePath));
                    if (m_setting.IsCustomWarning2)
                        references.Add(new MessageFile(m_setting.CustomWarning2.FilePath));
                    if (m_setting.IsCustomWarning3)
                        references.Add(new MessageFile(m_setting.CustomWarning3.FilePath));
                    if (m_setting.IsServiceRecord)
                        references.Add(new MessageFile(m_setting.ServiceRecord));
                    foreach (var mode in m_setting.Rings.Modes)
                        foreach (var hour in mode.Hours)
                            references.AddRange(new[] { new MessageFile(hour.RingBefore), new MessageFile(hour.RingAfter) });
                    // A playlist's signatures count also when it has no announcements.
                    foreach (var item in m_playList.Items)
                        references.AddRange(new[] { new MessageFile(item.SignatureFilePathBefore), new MessageFile(item.SignatureFilePathAfter) });

                    // Gathers the files in the sound folder under the library path, one directory
                    // search per pattern of the semicolon-separated filter list.
                    List<string> files = new List<string>(1000);
                    foreach (var item in GResource.OpenSoundFileFilter2.Split(';'))
                        files.AddRange(Directory.GetFiles(Path.Combine(m_setting.PathLibrary, m_setting.SoundFolder), item));
                    // First pass: after RemoveAt, i-- makes the loop's increment land on the
                    // element that moved into slot i, so no file is skipped.
                    for (int i = 0; i < files.Count; i++)
                        foreach (var item in references)
                            if (files[i].ToLower() == item.FilePath.ToLower())
                            {
                                files.RemoveAt(i);
                                i--;
                                break;
                            }
                    // A file is removed from the delete list on its first match against the
                    // playlist item or the fixed references (the playlists' signatures among them).
                    // continue then moves on to the next file.
                    foreach (var item in m_playList.Items)
                        foreach (var message in item.Items)
                            for (int i = 0; i < files.Count; i++)
                            {
                                if (files[i].ToLower() == (new MessageFile(message.FilePath)).FilePath.ToLower())
                                {
                                    files.RemoveAt(i);
                                    i--;
                                    continue;
                                }
                                foreach (var reference in references)
                                    if (files[i].ToLower() == reference.FilePath.ToLower())
                                    {
                                        files.RemoveAt(i);
                                        i--;
                                        break;
                                    }
                            }

                    // Whatever is still in the list has no reference and is deleted; if a delete
                    // throws, the files after it stay in place.
                    foreach (var item in files)
                        File.Delete(item);
                }
                catch (Exception exc)
                {
                    Utils.DlgError(this, exc);
                }
                w.Close();
            }
        }

        /// <summary>
        /// Only ticks the four zone boxes; the values reach Setting when Save runs.
        /// </summary>
        private void zall_Click(object sender, RoutedEventArgs e)
        {
            z1.IsChecked = z2.IsChecked = z3.IsChecked = z4.IsChecked = true;
        }
        private void zoneRequired_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            ActivateDeactivateZones();
        }
        /// <summary>
        /// Hidden, not Collapsed, so the zone panel keeps its space in the layout when zones are
        /// not required.
        /// </summary>
        private void ActivateDeactivateZones()
        {
            ringzones.Visibility = zoneRequired.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Loads the hour slot picked by ringmode and ringhour into the hour controls, or does
        /// nothing when either combo has no selection. The flag stays raised until finally, so
        /// controls set here cannot write back through SaveCurrentRing. Exceptions are swallowed.
        /// </summary>
        private void ringmode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                m_offSetRing = true;
                if (ringmode.SelectedIndex >= 0 && ringhour.SelectedIndex >= 0)
                {
                    hourenabled.IsChecked = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].Enabled;
                    m_ringBeforeHidden = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].RingBefore;
                    // The hidden fields keep the full MessageFile strings for saving and playing,
                    // while the text boxes show only the paths.
                    ringBefore.Text = new MessageFile(m_ringBeforeHidden).FilePath;
                    m_ringAfterHidden = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].RingAfter;
                    ringAfter.Text = new MessageFile(m_ringAfterHidden).FilePath;

                    // TimeSpan parts are used directly as combo indexes, since those items are 00
                    // to 23 and 00 to 59. For example, 07:30 selects index 7 and index 30.
                    hourstart.SelectedIndex = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].PlayTimeStart.Hours;
                    minutestart.SelectedIndex = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].PlayTimeStart.Minutes;
                    hourend.SelectedIndex = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].PlayTimeEnd.Hours;
                    minuteend.SelectedIndex = Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].PlayTimeEnd.Minutes;
                }
            }
            catch
            {
            }
            finally
            {
                m_offSetRing = false;
            }
        }
        /// <summary>
        /// Writes all five values of the hour slot now shown from the controls into Setting.Rings.
        /// It does nothing while m_offSetRing is raised, and it needs valid selections in ringmode
        /// and ringhour. For example, hour index 7 and minute index 30 become a TimeSpan of
        /// 07:30:00.
        /// </summary>
        private void SaveCurrentRing()
        {
            if (!m_offSetRing)
            {
                Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].Enabled = hourenabled.IsChecked.Value;
                Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].RingBefore = m_ringBeforeHidden;
                Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].RingAfter = m_ringAfterHidden;
                Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].PlayTimeStart = new TimeSpan(hourstart.SelectedIndex, minutestart.SelectedIndex, 0);
                Setting.Rings.Modes[ringmode.SelectedIndex].Hours[ringhour.SelectedIndex].PlayTimeEnd = new TimeSpan(hourend.SelectedIndex, minuteend.SelectedIndex, 0);
            }
        }
        /// <summary>
        /// After a successful pick and cut, the new bell sound is stored at once in the hour slot
        /// now shown, through the hidden field and SaveCurrentRing.
        /// </summary>
        private void fileRingBefore_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    ringBefore.Text = fileName;
                    m_ringBeforeHidden = mf.ToString();
                    SaveCurrentRing();
                }
            }
        }
        /// <summary>
        /// Previews the hidden bell-before string of the shown hour, which may differ from the path
        /// in the text box.
        /// </summary>
        private void playRingBefore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(m_ringBeforeHidden, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }
        /// <summary>
        /// Any change of a time combo saves the whole slot; the guard in SaveCurrentRing skips
        /// saves that come from loading.
        /// </summary>
        private void hourstart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SaveCurrentRing();
        }

        /// <summary>
        /// Sets all fifteen bands to 0; the slider handlers update their highlights.
        /// </summary>
        private void btEqualizerReset_Click(object sender, RoutedEventArgs e)
        {
            Hz25.Value = Hz40.Value = Hz63.Value = Hz100.Value = Hz160.Value = Hz250.Value =
                Hz400.Value = Hz630.Value = Hz1000.Value = Hz1600.Value = Hz2500.Value = Hz4000.Value = Hz6300.Value = Hz10000.Value = Hz16000.Value = 0;
        }

        private void fileRingAfter_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var mf = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(fileName, true));
                if (mf != null)
                {
                    ringAfter.Text = fileName;
                    m_ringAfterHidden = mf.ToString();
                    SaveCurrentRing();
                }
            }
        }
        private void playRingAfter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StartPlay(m_ringAfterHidden, sender as Button);
            }
            catch (Exception exc)
            {
                Utils.DlgError(this, exc);
            }
        }
        /// <summary>
        /// Saves the enabled state of the shown hour, together with its other values, through
        /// SaveCurrentRing.
        /// </summary>
        private void hourenabled_Checked(object sender, RoutedEventArgs e)
        {
            SaveCurrentRing();
        }
        /// <summary>
        /// Defaults that all fall inside the ranges set in the constructor; Predelay 4 sits at its
        /// maximum. Enabled is not changed.
        /// </summary>
        private void btCompressorReset_Click(object sender, RoutedEventArgs e)
        {
            Threshold.Value = -20;
            Ratio.Value = 3;
            Gain.Value = 0;
            Attack.Value = 10;
            Predelay.Value = 4;
            Release.Value = 200;
        }
        /// <summary>
        /// After confirmation, the text entered must match a fixed string. Only then is Setting
        /// replaced by a fresh default object and the dialog closed with true, so the caller takes
        /// over those defaults.
        /// </summary>
        private void btResetSetting_Click(object sender, RoutedEventArgs e)
        {
            if (Utils.DlgYesNo(this, GResource.ResetSettingQuestion))
            {
                var s = Utils.DlgEnterText2(this, m_setting, GResource.ResetSettingEnterPassword);
                if (!string.IsNullOrEmpty(s) && s == "RESET_PASSWORD_PLACEHOLDER")
                {
                    Setting = new Setting();
                    DialogResult = true;
                }
            }
        }
        /// <summary>
        /// Calls Save first so the exported file holds the current control values; the dialog stays
        /// open.
        /// </summary>
        private void btSaveSetting_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgSaveFile(this, GResource.SaveSettingFileTitle, GResource.OpenSettingFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                Save();
                Utils.Save(fileName, Setting);
            }
        }
        /// <summary>
        /// Replaces Setting with the loaded object and closes with true; edits made in the controls
        /// are discarded.
        /// </summary>
        private void btLoadSetting_Click(object sender, RoutedEventArgs e)
        {
            var fileName = Utils.DlgOpenFile(this, GResource.OpenSettingFileTitle, GResource.OpenSettingFileFilter);
            if (!string.IsNullOrEmpty(fileName))
            {
                Setting = Utils.Load<Setting>(fileName);
                DialogResult = true;
            }
        }

        /// <summary>
        /// Selects each tab except the last in turn and lays it out, so the content of those tabs
        /// is built once while the window loads; then returns to the first tab.
        /// </summary>
        private void thisWnd_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < tabControl.Items.Count - 1; i++)
            {
                tabControl.SelectedIndex = i;
                tabControl.UpdateLayout();
            }
            tabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Empties the service record slot in both the text box and Setting; IsServiceRecord then
        /// decides how the empty value is handled.
        /// </summary>
        private void BtFileLanguageDefault_Click(object sender, RoutedEventArgs e)
        {
            serviceRecord.Text = string.Empty;
            Setting.ServiceRecord = string.Empty;
        }
    }
}
