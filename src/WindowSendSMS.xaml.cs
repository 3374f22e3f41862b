/*
 * Dialog for composing an SMS and sending it to the contacts of the enabled groups. The groups
 * come from the configured Excel file at startup and are held in m_items. Each change to the list
 * or to the text calls SetData to refresh the counters and the send button. Sending publishes the
 * text and a deduplicated phone list as JSON over MQTT, then closes the window.
 */
using MivoLin.Services;
using static MivoLin.Services.ExcelReader;
using MQTTnet.Protocol;
using Newtonsoft.Json;
using Rozhlas.Objects;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowSendSMS.xaml
    /// </summary>
    public partial class WindowSendSMS : Window
    {
        private Setting m_setting;
        private MQTTSubscriber m_mqttSubscriber;
        private BindingList<SMSGroupItemDTO> m_items;
        private readonly Elvetro.Text.GSMEncoding m_GsmEncoding = new Elvetro.Text.GSMEncoding();

        public WindowSendSMS(Setting setting, AudioGroup audio, MQTTSubscriber subscriber)
        {
            m_setting = setting;
            m_mqttSubscriber = subscriber;
            InitializeComponent();
            // This must run before SetData, because SetData reads m_items.
            ReadExcel();
            SetData();
            text.Focus();
        }

        private void ReadExcel()
        {
            try
            {
                m_items = new BindingList<SMSGroupItemDTO>();
                m_items.ListChanged += M_items_ListChanged;
                // Each added row raises ListChanged, which calls SetData. Both error callbacks
                // ignore errors, and the catch below swallows exceptions, so the window can open
                // with an empty or partly filled list.
                ExcelReader.Read(m_setting.ExcelSMSFile, p => m_items.Add(p), e1 => { }, e2 => { });
                lbItems.ItemsSource = m_items;
            }
            catch
            {
            }
        }

        private void M_items_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            SetData();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Unsubscribes so that list changes no longer call SetData once the window is closing.
            m_items.ListChanged -= M_items_ListChanged;
            base.OnClosing(e);
        }

        private void btSend_Click(object sender, RoutedEventArgs e)
        {
            // If no group is enabled, the click does nothing and the window stays open.
            if (m_items.Any(p => p.Enabled))
            {
                var groups = new SMSSendGroupsItemDTO()
                {
                    Text = text.Text.Trim(),
                    PhoneNumbers = m_items.Where(p => p.Enabled).SelectMany(p => p.Contacts).Select(p => p.Phone).Distinct().ToList()
                };
                m_mqttSubscriber.Send(m_setting.MQTTServerTopic, JsonConvert.SerializeObject(groups), MqttQualityOfServiceLevel.ExactlyOnce, "SMS");

                Close();
            }
        }

        private void btExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SetData()
        {
            charsCount.Text = m_GsmEncoding.CountLength(text.Text.Trim()).ToString();
            charsMaxCount.Text = m_GsmEncoding.CurrentMax(text.Text.Trim()).ToString();
            // Send is enabled only when the trimmed text is non-empty and at least one group is
            // enabled.
            btYes.IsEnabled = m_GsmEncoding.CountLength(text.Text.Trim()) > 0 && m_items.Any(p => p.Enabled);
            // The warning turns red when the GSM-encoded length exceeds the current maximum.
            // Otherwise it is white.
            warning.Foreground = m_GsmEncoding.CountLength(text.Text.Trim()) > m_GsmEncoding.CurrentMax(text.Text.Trim()) ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.White);
        }

        private void text_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetData();
        }
    }
}
