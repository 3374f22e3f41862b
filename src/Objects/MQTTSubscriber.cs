/*
 * Connects to an MQTT broker through a managed client that reconnects by itself, subscribes to one
 * topic under a fixed prefix, and passes each received payload, read as UTF-8 text, to OnMessage
 * handlers. Subscribe first calls Unsubscribe to stop and dispose any earlier client, then builds
 * a new one into m_client. Send enqueues on that same field, so it needs a prior Subscribe.
 * Connection changes raise PropertyChanged for IsConnected. Messages are a command word,
 * optionally followed by ';' and a zone bit mask; EncodeZones builds them and DecodeZones or
 * DecodeCommand split them.
 */
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Packets;
using MQTTnet.Protocol;
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;

namespace Rozhlas.Objects
{
    public class MQTTSubscriber : INotifyPropertyChanged
    {
        public delegate void OnMessageEventHandler(object sender, OnMessageEventArgs e);

        /// <summary>
        /// These command words are the part of a message that DecodeCommand and DecodeZones return.
        /// </summary>
        public const string STOP_COMMAND = "STOP";
        public const string PLAY_LAST_PLAYLIST_COMMAND = "LAST_PLAYLIST";
        public const string PLAY_FIRE_WARNING_COMMAND = "FIRE_WARNING";
        public const string PLAY_WIND_WARNING_COMMAND = "WIND_WARNING";
        public const string PLAY_CHEMICAL_WARNING_COMMAND = "CHEMICAL_WARNING";
        public const string PLAY_RADIATION_WARNING_COMMAND = "RADIATION_WARNING";
        public const string PLAY_WATER_WARNING_COMMAND = "WATER_WARNING";
        public const string PLAY_CUSTOM1_WARNING_COMMAND = "CUSTOM1_WARNING";
        public const string PLAY_CUSTOM2_WARNING_COMMAND = "CUSTOM2_WARNING";
        public const string PLAY_CUSTOM3_WARNING_COMMAND = "CUSTOM3_WARNING";
        public const string PLAY_SERVICE_MODE_COMMAND = "SERVICE_MODE";
        public const string GET_CUSTOM_WARNINGS_NAME = "GET_CUSTOM_WARNINGS";

        /// <summary>
        /// Null until Subscribe runs and again after a successful Unsubscribe; IsConnected treats
        /// null as disconnected.
        /// </summary>
        IManagedMqttClient m_client = null;

        public bool IsConnected
        {
            get
            {
                return m_client != null && m_client.IsConnected;
            }
        }

        public event OnMessageEventHandler OnMessage;

        /// <summary>
        /// Stops and disposes the current client and returns (true, null). With no client it
        /// returns (false, null) with no error. If stopping throws, the message is returned and
        /// m_client is left as it was.
        /// </summary>
        public async Task<(bool, string)> Unsubscribe()
        {
            string error = null;
            bool r = false;
            try
            {
                if (m_client != null)
                {
                    await m_client.StopAsync();
                    m_client.Dispose();
                    m_client = null;
                    r = true;
                }
            }
            catch(Exception e)
            {
                error = e.Message;
            }
            return (r, error);
        }

        /// <summary>
        /// Returns (true, null) once the start and subscribe calls complete, or (false, message) if
        /// any step throws. A client created before the failure stays in m_client, so a later
        /// Unsubscribe still stops it.
        /// </summary>
        public async Task<(bool, string)> Subscribe(string server, int port, bool tls, string login, string password, string topic)
        {
            string error = null;
            bool r = false;
            try
            {
                // The result of this call is ignored, so a failure to stop the old client does not
                // prevent the new one from being built.
                await Unsubscribe();

                MqttFactory factory = new MqttFactory();
                m_client = factory.CreateManagedMqttClient();

                MqttClientOptionsBuilder b = new MqttClientOptionsBuilder()
                    .WithTcpServer(server, port)
                    .WithCleanSession(true);
                if (tls)
                {
                    b = b.WithTls();
                }
                // Credentials are added only for a non-empty login, so a password given without a
                // login is not used.
                if (!string.IsNullOrEmpty(login))
                {
                    b = b.WithCredentials(login, password);
                }

                // The managed client retries a lost connection every 60 seconds.
                ManagedMqttClientOptions options = new ManagedMqttClientOptionsBuilder()
                    .WithClientOptions(b)
                    .WithAutoReconnectDelay(TimeSpan.FromSeconds(60))
                    .Build();

                // Handlers are attached before StartAsync, so events from the first connection
                // already reach them.
                m_client.ApplicationMessageReceivedAsync += e =>
                {
                    // The payload bytes are read as UTF-8, so an EncodeZones string such as
                    // "STOP;5" arrives as sent.
                    string m = Encoding.UTF8.GetString(e.ApplicationMessage.Payload);

                    OnMessage.Invoke(this, new OnMessageEventArgs{ Message = m });

                    return Task.CompletedTask;
                };

                m_client.ConnectionStateChangedAsync += e =>
                {
                    // Each connect or disconnect re-raises IsConnected so that listeners read it
                    // again.
                    OnPropertyChanged("IsConnected");
                    return Task.CompletedTask;
                };

                await m_client.StartAsync(options);

                // The subscription topic is the fixed prefix plus the caller's topic; topic "A"
                // gives "IXVEVAN/Remote/Data/A".
                MqttTopicFilter f = factory.CreateTopicFilterBuilder().WithTopic("IXVEVAN/Remote/Data/" + topic).Build();
                await m_client.SubscribeAsync(new MqttTopicFilter[] { f });
        
                r = true;
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            return (r, error);
        }

        /// <summary>
        /// Builds the topic as IXVEVAN/Remote/{branch}/{topic}, so with the default branch, topic
        /// "A" goes to "IXVEVAN/Remote/Info/A", not the Data branch that Subscribe listens on. The
        /// message is handed to the managed client's queue. The result is (true, null) once
        /// enqueued, or (false, message) on an exception.
        /// </summary>
        public async Task<(bool, string)> Send(string topic, string message, MqttQualityOfServiceLevel qos = MqttQualityOfServiceLevel.AtMostOnce, string branch = "Info")
        {
            string error = null;
            bool r = false;
            try
            {
                var applicationMessage = new MqttApplicationMessageBuilder()
                    .WithTopic("IXVEVAN/Remote/" + branch + "/" + topic)
                    .WithPayload(message)
                    .WithQualityOfServiceLevel(qos)
                    .Build();

                await m_client.EnqueueAsync(applicationMessage);

                r = true;
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            return (r, error);
        }

        /// <summary>
        /// Packs the four zone flags into bits 1, 2, 4 and 8 after a ';'. For example, "STOP" with
        /// zones 1 and 3 gives 1|4 = 5 and so "STOP;5"; with no zone set the suffix is ";0".
        /// </summary>
        public static string EncodeZones(string message, bool zone1, bool zone2, bool zone3, bool zone4)
        {
            int z = 0;

            if (zone1)
            {
                z = z | 1;
            }
            if (zone2)
            {
                z = z | 2;
            }
            if (zone3)
            {
                z = z | 4;
            }
            if (zone4)
            {
                z = z | 8;
            }

            return $"{message};{z}";
        }

        /// <summary>
        /// Reverses EncodeZones: "STOP;5" calls the callbacks with true, false, true, false and
        /// returns "STOP". With no second part, or a non-numeric one, no callback runs and only the
        /// text before the first ';' comes back. A null message throws inside the try and yields an
        /// empty string.
        /// </summary>
        public static string DecodeZones(string message, Action<bool> zone1, Action<bool> zone2, Action<bool> zone3, Action<bool> zone4)
        {
            try
            {
                string[] p = message.Split(';');
                if (p.Length > 1 && int.TryParse(p[1], out int z))
                {
                    zone1((z & 1) == 1);
                    zone2((z & 2) == 2);
                    zone3((z & 4) == 4);
                    zone4((z & 8) == 8);
                }
                return p[0];
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text before the first ';' (the whole message if there is none), or an empty
        /// string for a null message, without reading the zones.
        /// </summary>
        public static string DecodeCommand(string message)
        {
            try
            {
                return message.Split(';')[0];
            }
            catch { }
            return string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Carries the decoded UTF-8 payload text to OnMessage handlers.
    /// </summary>
    public class OnMessageEventArgs
    {
        public string Message { get; set; }
    }
}
