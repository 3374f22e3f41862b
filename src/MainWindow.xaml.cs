/*
 * The main window of a broadcast program. It loads the settings and playlists, checks the licence,
 * builds the audio outputs, connects to the MQTT broker and starts a one-second timer. Each tick
 * starts any playlist or ring that is due and updates the status texts. The buttons edit playlists
 * and their announcements, and every edit is written to the playlist file at once through
 * SavePlayList. Broker commands are moved onto the UI thread and either open a warning or service
 * window or play and stop the link; closing the window stops all audio, saves everything and
 * disconnects.
 */
using EvsaTix.Objects;
using Rozhlas.Objects;
using Rozhlas.Resource;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Threading;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Replaced as a whole by btSetting_Click; m_audio is then given the new object through its
        /// Setting property, so both keep reading the same settings.
        /// </summary>
        private Setting m_setting;
        private Licence m_licence;
        private AudioGroup m_audio;
        private PlayList m_playList;
        /// <summary>
        /// One subscriber serves the window for its whole life; Subscribe reconnects it with the
        /// current settings.
        /// </summary>
        private MQTTSubscriber m_mqttSubscriber;
        private DispatcherTimer m_timer;
        /// <summary>
        /// Null while no document window is open; the window's Closed handler sets it back to null.
        /// The record and live windows are handed the current value.
        /// </summary>
        private WindowDocument m_lastDocumentOpen;
        /// <summary>
        /// The playlist the link played last; LAST_PLAYLIST plays it again.
        /// </summary>
        private PlayListItem m_lastPlayed;
        /// <summary>
        /// The open warning or service window; while it is open it answers the broker itself.
        /// </summary>
        private Window m_remoteWindow;
        /// <summary>
        /// Set when the demo runs out, so OnClosing closes without asking.
        /// </summary>
        private bool m_demoEnded;

        public MainWindow()
        {
            // Set before Utils.Load and the other Utils calls that follow.
            Utils.AppName = "Rozhlas";
            m_setting = Utils.Load<Setting>(Utils.SettingFile);
            // Language and theme are applied before InitializeComponent builds the controls.
            ApplyLanguageAndTheme();

            m_licence = new Licence();
            // The outcome is read later, in the timer, through IsDemo and DemoLength.
            m_licence.ValidateKey(m_setting.LicenceKey);

            m_audio = new AudioGroup(m_setting);
            m_playList = Utils.Load<PlayList>(PlayList.FileName);

            m_mqttSubscriber = new MQTTSubscriber();
            // The handler is attached before Subscribe connects, so that no early message arrives
            // without a handler. Subscribe is async void and is not awaited, so the constructor
            // goes on while it connects.
            m_mqttSubscriber.OnMessage += M_mqttSubscriber_OnMessage;
            Subscribe();

            m_timer = new DispatcherTimer();
            m_timer.Interval = new TimeSpan(0, 0, 1);
            // The timer starts only at the end of the constructor, because each tick uses named
            // controls that exist only after InitializeComponent.
            m_timer.Tick += m_timer_Tick;

            InitializeComponent();

            // The list shows the same collection that the timer walks and the buttons edit.
            playLists.ItemsSource = m_playList.Items;
            zones.Visibility = m_setting.IsZoneEnabled ? Visibility.Visible : Visibility.Collapsed;

            var rect = Utils.GetScreen(this, m_setting);
            Left = rect.Left;
            Top = rect.Top;
            Width = rect.Width;
            Height = rect.Height;

            m_timer.Start();
        }

        /// <summary>
        /// LanguageID 0 is the neutral Slovak resources, 1 is Czech.
        /// </summary>
        private void ApplyLanguageAndTheme()
        {
            // Any LanguageID other than 1 falls back to the invariant resources; for example, ID 2
            // gives Slovak.
            GResource.Culture = m_setting.LanguageID == 1 ? new CultureInfo("cs") : CultureInfo.InvariantCulture;
            TranslationManager.Instance.OnLanguageChanged();
            ((App)Application.Current).ChangeTheme(m_setting.ThemeID);
        }

        /// <summary>
        /// Subscribe drops any previous connection itself; without a server only the old one is
        /// dropped.
        /// </summary>
        private async void Subscribe()
        {
            if (string.IsNullOrEmpty(m_setting.MQTTServerUrl))
                await m_mqttSubscriber.Unsubscribe();
            else
                await m_mqttSubscriber.Subscribe(m_setting.MQTTServerUrl, m_setting.MQTTServerPort, m_setting.MQTTServerUseTLS, m_setting.MQTTServerLogin, m_setting.MQTTServerPassword, m_setting.MQTTServerTopic);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancel is true only when the demo has not ended and the user answers no. After the
            // demo ends, the window closes without asking.
            e.Cancel = !m_demoEnded && !Utils.DlgYesNo(this, GResource.QuestionCloseApp);
            if (!e.Cancel)
            {
                // The timer stops first so that no tick can start a playlist while the outputs are
                // being shut down.
                m_timer.Stop();
                m_audio.Speaker.Stop();
                // The link stops with its relay closed, as the Stop button does.
                m_audio.StopLink(PlaySetting.CloseRelay);
                m_audio.StopRecord();
                Utils.Save(Utils.SettingFile, m_setting);
                Utils.Save(PlayList.FileName, m_playList);
                // The handler is detached first, so a message that arrives during shutdown does
                // nothing. The Unsubscribe task is not awaited, because OnClosing cannot await.
                m_mqttSubscriber.OnMessage -= M_mqttSubscriber_OnMessage;
                _ = m_mqttSubscriber.Unsubscribe();
                // The document window can be unowned, when it is shown on the second screen, so it
                // is closed here explicitly.
                if (m_lastDocumentOpen != null)
                    m_lastDocumentOpen.CloseWindows();
            }
            base.OnClosing(e);
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            try
            {
                linkText.Text = m_audio.Link.IsPlaying ? $"{GResource.PlayingOut}: {m_audio.Link.Message}" : string.Empty;
                // The warning appears only when the check is enabled and no network interface is
                // available.
                internetText.Visibility = m_setting.CheckInternetConnection && !NetworkInterface.GetIsNetworkAvailable() ? Visibility.Visible : Visibility.Collapsed;

                // Every playlist is asked each second, so each one keeps its own last-play guard.
                foreach (var item in m_playList.Items.ToArray())
                {
                    // A due playlist goes through PlayToLink, so it also becomes the target of
                    // LAST_PLAYLIST.
                    if (item.IsReadyToPlay())
                        PlayToLink(item, PlaySetting.None);
                }

                var rings = m_setting.Rings;
                // DayOfWeek counts from Sunday = 0, so the array starts with Sunday. On a
                // Wednesday, index 3 reads rings.IsWednesday.
                var today = new[] { rings.IsSunday, rings.IsMonday, rings.IsTuesday, rings.IsWednesday, rings.IsThursday, rings.IsFriday, rings.IsSaturday };
                if (rings.Enabled && today[(int)DateTime.Now.DayOfWeek])
                {
                    // An invalid Selected index throws, and the catch below logs it.
                    foreach (var hour in rings.Modes[rings.Selected].Hours)
                    {
                        var ring = hour.IsReadyToPlay();
                        // Hours that are not due, and rings with no file, are skipped.
                        if (ring != null && !string.IsNullOrEmpty(ring.FilePath))
                        {
                            // Each ring takes the zones set for rings as a whole, whatever zones
                            // the hour's item had before.
                            ring.Zone = rings.Zone;
                            // Rings go straight to LinkPlay and do not change m_lastPlayed, so
                            // LAST_PLAYLIST never repeats a ring.
                            m_audio.LinkPlay(this, ring, PlaySetting.None, PlaySetting.None, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged, because no user action caused the error; the demo check below still
                // runs.
                LogMonitor.Log(typeof(MainWindow), ex.Message);
            }

            if (m_licence.IsDemo && m_licence.DemoLength == TimeSpan.Zero)
            {
                // The timer stops before the modal dialog. Ticks keep firing while a dialog is
                // open, so without this the error would be shown again every second.
                m_timer.Stop();
                Utils.DlgError(this, GResource.DemoEnding);
                // Set before Close so that OnClosing skips the confirmation question.
                m_demoEnded = true;
                Close();
            }
        }

        private void PlayToLink(PlayListItem item, PlaySetting setting)
        {
            // Recorded before playing, so the item is remembered even if LinkPlay throws.
            m_lastPlayed = item;
            m_audio.LinkPlay(this, item, setting, PlaySetting.None, false);
        }

        /// <summary>
        /// Broker messages arrive on the subscriber's thread; they are posted to the UI thread
        /// without waiting, so a window opened here doesn't hold up the next message.
        /// </summary>
        private void M_mqttSubscriber_OnMessage(object sender, OnMessageEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Runs this same method again on the UI thread with the same arguments; the return
                // keeps the body from also running on the subscriber's thread.
                Dispatcher.BeginInvoke(new MQTTSubscriber.OnMessageEventHandler(M_mqttSubscriber_OnMessage), sender, e);
                return;
            }
            // A message that arrives while a remote window is open is dropped here, not queued.
            if (m_remoteWindow != null)
                return;

            try
            {
                // A command that matches no case does nothing.
                switch (MQTTSubscriber.DecodeCommand(e.Message))
                {
                    case MQTTSubscriber.PLAY_FIRE_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_WIND_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_WATER_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_CHEMICAL_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_RADIATION_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_CUSTOM1_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_CUSTOM2_WARNING_COMMAND:
                    case MQTTSubscriber.PLAY_CUSTOM3_WARNING_COMMAND:
                        // The whole message is passed on so the window can act on the command
                        // itself. ShowRemote blocks in ShowDialog; messages posted in the meantime
                        // run inside its loop and are dropped by the check above.
                        ShowRemote(new WindowPlayWarning(m_setting, m_audio, m_mqttSubscriber, e.Message));
                        break;

                    case MQTTSubscriber.PLAY_SERVICE_MODE_COMMAND:
                        ShowRemote(new WindowServiceMode(m_setting, m_audio, m_mqttSubscriber, e.Message));
                        break;

                    case MQTTSubscriber.PLAY_LAST_PLAYLIST_COMMAND:
                        // If nothing has been played since start, the command is ignored.
                        if (m_lastPlayed != null)
                        {
                            // A copy takes the command's zones, so the stored playlist keeps its own.
                            var item = (PlayListItem)m_lastPlayed.Copy();
                            // The flags start from the copy's zones, so a zone whose setter the
                            // decoder doesn't call keeps the copy's value.
                            var z = new[] { item.IsZone1, item.IsZone2, item.IsZone3, item.IsZone4 };
                            MQTTSubscriber.DecodeZones(e.Message, a => z[0] = a, a => z[1] = a, a => z[2] = a, a => z[3] = a);
                            item.SetZone(z);
                            // Played through LinkPlay, not PlayToLink, so m_lastPlayed stays the
                            // stored playlist and not this copy.
                            m_audio.LinkPlay(this, item, PlaySetting.None, PlaySetting.None, false);
                        }
                        break;

                    case MQTTSubscriber.STOP_COMMAND:
                        m_audio.StopLink(PlaySetting.CloseRelay);
                        break;

                    case MQTTSubscriber.GET_CUSTOM_WARNINGS_NAME:
                        // The reply is the tag followed by a name and enabled pair for each of the
                        // three custom warnings. For example, with only the first enabled and
                        // named Flood, it reads "GET_CUSTOM_WARNINGS;Flood;True;…;False;…;False".
                        // The send is not awaited.
                        _ = m_mqttSubscriber.Send(m_setting.MQTTServerTopic, $"GET_CUSTOM_WARNINGS;{m_setting.CustomWarning1.Name};{m_setting.IsCustomWarning1};{m_setting.CustomWarning2.Name};{m_setting.IsCustomWarning2};{m_setting.CustomWarning3.Name};{m_setting.IsCustomWarning3}");
                        break;
                }
            }
            catch (Exception ex)
            {
                LogMonitor.Log(typeof(MainWindow), ex.Message);
            }
        }

        private void ShowRemote(Window wnd)
        {
            wnd.Owner = this;
            // Set before ShowDialog blocks; the finally clears it even if the dialog throws, so
            // broker commands are handled here again afterwards.
            m_remoteWindow = wnd;
            try
            {
                wnd.ShowDialog();
            }
            finally
            {
                m_remoteWindow = null;
            }
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        private PlayListItem SelectedPlayList { get { return playLists.SelectedItem as PlayListItem; } }
        private MessageItem SelectedMessage { get { return messages.SelectedItem as MessageItem; } }

        /// <summary>
        /// Saves at once and refreshes the lists, since the formatted texts don't notify.
        /// </summary>
        private void SavePlayList()
        {
            // Both selections are captured before the refresh and set back afterwards.
            var item = SelectedPlayList;
            var message = SelectedMessage;
            Utils.Save(PlayList.FileName, m_playList);
            playLists.Items.Refresh();
            playLists.SelectedItem = item;
            // Rebinds the announcement list and the zone boxes before the selected announcement is
            // restored.
            ShowPlayList();
            messages.SelectedItem = message;
        }

        private void ShowPlayList()
        {
            var item = SelectedPlayList;
            // With no playlist, the announcement list is emptied and all four zone boxes are
            // unchecked.
            messages.ItemsSource = item != null ? item.Items : null;
            z1.IsChecked = item != null && item.IsZone1;
            z2.IsChecked = item != null && item.IsZone2;
            z3.IsChecked = item != null && item.IsZone3;
            z4.IsChecked = item != null && item.IsZone4;
        }

        private void playLists_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ShowPlayList();
        }

        /// <summary>
        /// Names the file, copies it (copyLocal always) and adds it to the selected playlist.
        /// Returns the stored path, or null when nothing was added.
        /// </summary>
        private string AddMessage(string file, bool copyLocal, string defName = null)
        {
            var item = SelectedPlayList;
            // Null means no playlist is selected or naming was cancelled; nothing is copied in
            // either case.
            if (item == null)
                return null;
            var name = Utils.DlgEnterText2(this, m_setting, GResource.EnterNameOfItem, defName);
            if (name == null)
                return null;
            var local = Utils.CopyLocal(m_setting, file, copyLocal, name);
            item.Add(name, local);
            SavePlayList();
            // The stored value is read back through MessageFile to give the path that callers
            // compare with their own file.
            return new MessageFile(local).FilePath;
        }

        private void btNewPlayList_Click(object sender, RoutedEventArgs e)
        {
            var name = Utils.DlgEnterText2(this, m_setting, GResource.EnterNameOfPlayList);
            if (name != null)
            {
                var item = new PlayListItem() { Name = name };
                m_playList.Items.Add(item);
                // Selected before SavePlayList, so the new playlist is the selection it captures
                // and restores.
                playLists.SelectedItem = item;
                SavePlayList();
            }
        }

        private void btDeletePlayList_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPlayList != null && Utils.DlgYesNo(this, GResource.QuestionRemovePlayList))
            {
                m_playList.Items.Remove(SelectedPlayList);
                SavePlayList();
            }
        }

        private void btCopyPlayList_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPlayList != null)
            {
                // The copy is added at the end of the list and selected.
                var item = (PlayListItem)SelectedPlayList.Copy();
                m_playList.Items.Add(item);
                playLists.SelectedItem = item;
                SavePlayList();
            }
        }

        private void btTime_Click(object sender, RoutedEventArgs e)
        {
            // Saved only when the time window returns true.
            if (SelectedPlayList != null && new WindowTimeSetting(SelectedPlayList) { Owner = this }.ShowDialog() == true)
                SavePlayList();
        }

        private void btSignature_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPlayList != null)
            {
                // Saved whatever the dialog returns, since the window is given the playlist
                // itself.
                new WindowSignature(m_setting, m_audio, SelectedPlayList) { Owner = this }.ShowDialog();
                SavePlayList();
            }
        }

        private void zone_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPlayList != null)
            {
                // The four boxes are two-state, and their values become the playlist's zones.
                SelectedPlayList.SetZone(z1.IsChecked.Value, z2.IsChecked.Value, z3.IsChecked.Value, z4.IsChecked.Value);
                SavePlayList();
            }
        }

        private void zall_Click(object sender, RoutedEventArgs e)
        {
            // Checks all four zones and saves them through zone_Click.
            z1.IsChecked = z2.IsChecked = z3.IsChecked = z4.IsChecked = true;
            zone_Click(sender, e);
        }

        private void btPlayLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A playlist with no zone is refused before the confirmation question is asked.
                if (SelectedPlayList != null && !SelectedPlayList.IsAnyZone(m_setting))
                {
                    Utils.DlgError(this, GResource.ErrorNoZoneSelected);
                    return;
                }
                if (SelectedPlayList != null && Utils.DlgYesNo(this, GResource.QuestionPlayPlayList))
                {
                    // Counts down the configured time before the link starts.
                    Utils.DlgCountdown(this, GResource.PlayToLinkStartsIn, m_setting.PlayToLinkStarstIn);
                    PlayToLink(SelectedPlayList, PlaySetting.ShowControl);
                }
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btStopLink_Click(object sender, RoutedEventArgs e)
        {
            m_audio.StopLink(PlaySetting.CloseRelay);
        }

        private void btAddFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedPlayList == null)
                    return;
                var file = Utils.DlgOpenFile(this, GResource.OpenSoundFileTitle, GResource.OpenSoundFileFilter);
                if (string.IsNullOrEmpty(file))
                    return;
                // A null result means the cut was cancelled. The default name is the file name
                // without its extension; for example, hlas.mp3 gives hlas.
                var cut = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(file, true));
                if (cut != null)
                    AddMessage(cut.ToString(), false, Path.GetFileNameWithoutExtension(file));
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btRecord_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedPlayList == null)
                    return;
                // The recording goes into a temporary file, which the using block disposes once
                // AddMessage has copied it (copyLocal true).
                Utils.DlgCountdown(this, GResource.RecordStartsIn, m_setting.RecordStarstIn);
                using (var file = TemporaryObject.CreateFile(true))
                {
                    new WindowRecord(m_audio, file.Path, m_lastDocumentOpen) { Owner = this }.ShowDialog();
                    AddMessage(file.Path, true);
                }
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btAddText_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedPlayList == null)
                    return;
                var wnd = new WindowAddTextAudio(m_setting, m_audio, null) { Owner = this };
                if (wnd.ShowDialog() == true)
                {
                    // The window hands its temporary file over; it goes once copied or unused.
                    if (AddMessage(wnd.Item, true) != wnd.Item)
                        File.Delete(wnd.Item);
                }
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btCut_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var message = SelectedMessage;
                if (message == null)
                    return;
                var cut = Utils.DlgCutAudio(this, m_setting, m_audio, new MessageFile(message.FilePath, true));
                if (cut != null)
                {
                    // The announcement now points at the cut result; the playlist is saved so the
                    // change persists.
                    message.FilePath = cut.ToString();
                    SavePlayList();
                }
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btDeleteMessage_Click(object sender, RoutedEventArgs e)
        {
            var message = SelectedMessage;
            if (message != null && Utils.DlgYesNo(this, GResource.QuestionRemoveMessage))
            {
                // The playlist is put back in order after the removal, as MoveMessage does after a
                // swap.
                message.Parent.Remove(message);
                message.Parent.OrderItems();
                SavePlayList();
            }
        }

        /// <summary>
        /// Swaps the selected announcement's Order with its neighbour's and sorts the playlist.
        /// </summary>
        private void MoveMessage(int step)
        {
            var message = SelectedMessage;
            if (message == null)
                return;
            var items = message.Parent.Items;
            // Example: a step of −1 from index 2 gives j = 1. The neighbour gets Order 2 and the
            // message Order 1, and OrderItems sorts them. From index 0, j would be −1, so nothing
            // moves.
            int i = items.IndexOf(message), j = i + step;
            if (j < 0 || j >= items.Count)
                return;
            items[j].Order = i;
            message.Order = j;
            message.Parent.OrderItems();
            SavePlayList();
        }

        private void btUp_Click(object sender, RoutedEventArgs e)
        {
            MoveMessage(-1);
        }

        private void btDown_Click(object sender, RoutedEventArgs e)
        {
            MoveMessage(1);
        }

        private void btPlayCheck_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // One button both stops the speaker and plays the selected announcement on it.
                if (m_audio.Speaker.IsPlaying)
                    m_audio.Speaker.Stop();
                else if (SelectedMessage != null)
                    m_audio.SpeakerPlay(this, SelectedMessage, PlaySetting.ShowControl);
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btLive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The temporary file lives through the live window and the copy below, and is
                // disposed at the end of the block.
                using (var file = TemporaryObject.CreateFile(true))
                {
                    var wnd = new WindowLivePlay(m_setting, m_audio, file.Path, m_lastDocumentOpen) { Owner = this };
                    if (wnd.ShowDialog() == true && Utils.DlgYesNo(this, GResource.QuestionAddLiveToPlayListItem))
                    {
                        var name = Utils.DlgEnterText2(this, m_setting, GResource.EnterNameOfItem);
                        if (name != null)
                        {
                            // The live window supplies the playlist item, which is given the
                            // entered name together with its recording.
                            var item = wnd.PlayListItem;
                            item.Name = name;
                            // Copied before the using block disposes the temporary file.
                            item.Add(name, Utils.CopyLocal(m_setting, file.Path, true, name));
                            m_playList.Items.Add(item);
                            playLists.SelectedItem = item;
                            SavePlayList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btWarning_Click(object sender, RoutedEventArgs e)
        {
            ShowRemote(new WindowPlayWarning(m_setting, m_audio, m_mqttSubscriber, null));
        }

        private void btService_Click(object sender, RoutedEventArgs e)
        {
            ShowRemote(new WindowServiceMode(m_setting, m_audio, m_mqttSubscriber, null));
        }

        private void btSMS_Click(object sender, RoutedEventArgs e)
        {
            new WindowSendSMS(m_setting, m_audio, m_mqttSubscriber) { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// The document shows on the second screen when there is one; the record and live windows
        /// scroll it.
        /// </summary>
        private void btDocument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts from the last document that was opened.
                var file = Utils.DlgOpenFile(this, GResource.OpenDocumentFileTitle, GResource.OpenDocumentFileFilter, 0, m_setting.LastDocument);
                if (string.IsNullOrEmpty(file))
                    return;
                if (m_lastDocumentOpen == null)
                {
                    m_lastDocumentOpen = new WindowDocument();
                    // Resetting the field on Closed makes the next click create a new window.
                    m_lastDocumentOpen.Closed += (s, a) => m_lastDocumentOpen = null;
                    if (Utils.IsSecondScreen())
                    {
                        var rect = Utils.GetScreen(this, m_setting, false);
                        m_lastDocumentOpen.WindowStartupLocation = WindowStartupLocation.Manual;
                        m_lastDocumentOpen.Left = rect.Left;
                        m_lastDocumentOpen.Top = rect.Top;
                        m_lastDocumentOpen.Width = rect.Width;
                        m_lastDocumentOpen.Height = rect.Height;
                    }
                    else
                    {
                        // With one screen, the document window is owned by this window; an owned
                        // window closes together with its owner.
                        m_lastDocumentOpen.Owner = this;
                    }
                    m_lastDocumentOpen.Show();
                }
                // An already open window is reused, and only its document changes.
                m_lastDocumentOpen.SetDocument(file);
                // Kept in the settings, which are saved on close or after the settings dialog.
                m_setting.LastDocument = file;
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var wnd = new WindowSetting(m_setting, m_audio, m_licence, m_playList) { Owner = this };
                if (wnd.ShowDialog() == true)
                {
                    // The window's Setting is new; what it doesn't edit is carried over.
                    wnd.Setting.LicenceKey = m_licence.Key;
                    wnd.Setting.LastDocument = m_setting.LastDocument;
                    // From here on the new object is the current settings; it is saved at once.
                    m_setting = wnd.Setting;
                    Utils.Save(Utils.SettingFile, m_setting);

                    ApplyLanguageAndTheme();
                    // The audio group is switched to the new object, which replaces the one it was
                    // given in the constructor.
                    m_audio.Setting = m_setting;
                    zones.Visibility = m_setting.IsZoneEnabled ? Visibility.Visible : Visibility.Collapsed;
                    // Reconnects with the new broker settings, or only disconnects when no server
                    // is set.
                    Subscribe();
                }
                // Runs whatever the dialog returned, since the window is given the playlists.
                SavePlayList();
            }
            catch (Exception ex)
            {
                Utils.DlgError(this, ex);
            }
        }

        private void btExit_Click(object sender, RoutedEventArgs e)
        {
            // Goes through OnClosing, so the user is asked to confirm.
            Close();
        }
    }
}
