/*
 * Runs the remote side against a real MQTTnet broker started on loopback. It covers commands
 * arriving on a Data topic, replies and SMS requests published on Info and SMS topics, GSM text
 * counting, and reading SMS groups from a workbook. The Broker helper owns a server and a
 * connected MQTTSubscriber. Start returns only after the server has seen the subscription, and
 * NextPublish must be called before the send it waits for. Every wait is bounded by Wait, so a
 * missing message fails with a timeout instead of hanging.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Elvetro.Text;
using MivoLin.Services;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using Newtonsoft.Json;
using Rozhlas.Objects;
using Xunit;
using static MivoLin.Services.ExcelReader;

namespace Rozhlas.Tests
{
    public class RemoteTests
    {
        /// <summary>
        /// This is the upper bound for every wait on broker events; WaitAsync throws a
        /// TimeoutException once it passes.
        /// </summary>
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>A broker on 127.0.0.1 with a free port and a subscriber connected to it.</summary>
        sealed class Broker : IAsyncDisposable
        {
            public MqttServer Server;
            public MQTTSubscriber Subscriber = new MQTTSubscriber();

            public static async Task<Broker> Start(Action<string> onMessage)
            {
                // Binding to port 0 lets the system pick a free port. The listener is stopped
                // right away so the broker can bind that same port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var broker = new Broker();
                broker.Server = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder().WithDefaultEndpoint()
                    .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointBoundIPV6Address(IPAddress.None)
                    .WithDefaultEndpointPort(port).Build());
                // The server's subscription event completes this, so Start waits until the
                // subscription is in place and injected messages can reach the subscriber.
                var subscribed = new TaskCompletionSource();
                broker.Server.ClientSubscribedTopicAsync += e => { subscribed.TrySetResult(); return Task.CompletedTask; };
                await broker.Server.StartAsync();
                // The handler is attached before subscribing, so no message can arrive unhandled.
                broker.Subscriber.OnMessage += (s, e) => onMessage(e.Message);
                Assert.Equal((true, null), await broker.Subscriber.Subscribe("127.0.0.1", port, false, null, null, "obec"));
                await subscribed.Task.WaitAsync(Wait);
                return broker;
            }

            /// <summary>The next message a client publishes under prefix: topic, QoS, payload.</summary>
            public Task<(string, MqttQualityOfServiceLevel, string)> NextPublish(string prefix)
            {
                // Each call adds its own handler. TrySetResult keeps only the first matching
                // publish, so later ones don't throw.
                var published = new TaskCompletionSource<(string, MqttQualityOfServiceLevel, string)>();
                Server.InterceptingPublishAsync += e =>
                {
                    var m = e.ApplicationMessage;
                    if (m.Topic.StartsWith(prefix))
                        published.TrySetResult((m.Topic, m.QualityOfServiceLevel, m.ConvertPayloadToString()));
                    return Task.CompletedTask;
                };
                return published.Task.WaitAsync(Wait);
            }

            public async ValueTask DisposeAsync()
            {
                // The subscriber disconnects before the server stops, and the server is disposed
                // last.
                await Subscriber.Unsubscribe();
                await Server.StopAsync();
                Server.Dispose();
            }
        }

        [Fact]
        public async Task RemoteCommandArrivesAndReplyGoesToInfo()
        {
            // With no subscription set up, Send reports false together with a non-null error
            // instead of throwing.
            var (failed, error) = await new MQTTSubscriber().Send("obec", "OK");
            Assert.False(failed);
            Assert.NotNull(error);

            var received = new TaskCompletionSource<string>();
            await using var broker = await Broker.Start(m => received.TrySetResult(m));
            // Injecting on the server delivers the message to the subscriber as if another client
            // had published it on the Data topic for "obec".
            await broker.Server.InjectApplicationMessage(new InjectedMqttApplicationMessage(
                new MqttApplicationMessageBuilder().WithTopic("IXVEVAN/Remote/Data/obec").WithPayload("FIRE_WARNING;5").Build()));
            var message = await received.Task.WaitAsync(Wait);
            var zones = new bool[4];
            // DecodeZones reports each of the four zones through its own setter. The test expects
            // the 5 after the command to switch on the first and third zones.
            MQTTSubscriber.DecodeZones(message, z => zones[0] = z, z => zones[1] = z, z => zones[2] = z, z => zones[3] = z);
            Assert.Equal(MQTTSubscriber.PLAY_FIRE_WARNING_COMMAND, MQTTSubscriber.DecodeCommand(message));
            Assert.Equal(new[] { true, false, true, false }, zones);

            // The wait is set up before Send, so the publish cannot arrive before its handler
            // exists.
            var reply = broker.NextPublish("IXVEVAN/");
            Assert.True((await broker.Subscriber.Send("obec", "OK")).Item1);
            // A reply for "obec" goes to the Info topic at QoS AtMostOnce.
            Assert.Equal(("IXVEVAN/Remote/Info/obec", MqttQualityOfServiceLevel.AtMostOnce, "OK"), await reply);
        }

        [Fact]
        public async Task SmsTextIsCountedAndSentOnSmsBranch()
        {
            var gsm = new GSMEncoding();
            // The test expects a count of 4 for "Ahoj" with a limit of 160. Adding ž lowers the
            // limit to 70 and gives a count of 7 for six characters.
            Assert.Equal((4, 160), (gsm.CountLength("Ahoj"), gsm.CurrentMax("Ahoj")));
            Assert.Equal((7, 70), (gsm.CountLength("Ahoj ž"), gsm.CurrentMax("Ahoj ž")));

            await using var broker = await Broker.Start(m => { });
            var groups = new SMSSendGroupsItemDTO { Text = "Ahoj ž", PhoneNumbers = new List<string> { "+421900111222" } };
            var sms = broker.NextPublish("IXVEVAN/");
            // With ExactlyOnce and the "SMS" branch, the request goes to the SMS topic and keeps
            // its QoS. Its JSON deserializes back to the same text and numbers.
            Assert.True((await broker.Subscriber.Send("obec", JsonConvert.SerializeObject(groups), MqttQualityOfServiceLevel.ExactlyOnce, "SMS")).Item1);
            var (topic, qos, payload) = await sms;
            Assert.Equal(("IXVEVAN/Remote/SMS/obec", MqttQualityOfServiceLevel.ExactlyOnce), (topic, qos));
            var got = JsonConvert.DeserializeObject<SMSSendGroupsItemDTO>(payload);
            Assert.Equal(groups.Text, got.Text);
            Assert.Equal(groups.PhoneNumbers, got.PhoneNumbers);
        }

        static (List<SMSGroupItemDTO> Saved, List<SMSGroupItemDTO> Errors, List<SMSUserItemDTO> Faulty) ReadSms(params (string, string[][])[] sheets)
        {
            using var files = new TestFiles();
            var result = (new List<SMSGroupItemDTO>(), new List<SMSGroupItemDTO>(), new List<SMSUserItemDTO>());
            // The three callbacks receive saved groups, sheets reported as errors, and faulty
            // contacts. Each is added to its own list in the returned tuple.
            ExcelReader.Read(files.Workbook("SMS.xlsx", sheets), result.Item1.Add, result.Item2.Add, result.Item3.Add);
            return result;
        }

        /// <summary>
        /// This is the first row of every test sheet: the name column, then the phone column.
        /// </summary>
        static readonly string[] Header = { "Meno", "Telefón" };

        [Fact]
        public void SmsWorkbookGivesGroupsAndReportsFaults()
        {
            var (saved, errors, faulty) = ReadSms(
                ("Obec", new[] { Header, new[] { "Ján Novák", "+421900111222" }, new[] { "Eva Malá", "0900 333 444" } }),
                ("Prázdna", new[] { Header }));
            // The first sheet gives one group holding its one accepted contact. The contact whose
            // number has no + and contains spaces lands in faulty, and the sheet with only a
            // header is reported as an error.
            var group = Assert.Single(saved);
            var contact = Assert.Single(group.Contacts);
            Assert.Equal(("Obec", "Ján Novák", "+421900111222"), (group.Name, contact.Name, contact.Phone));
            Assert.Equal("Eva Malá", Assert.Single(faulty).Name);
            Assert.Equal("Prázdna", Assert.Single(errors).Name);
        }

        [Fact]
        public void SmsContactWithoutNameKeepsPhoneInItsColumn()
        {
            // A row with no name is reported as faulty, and its phone must stay in Phone instead
            // of shifting into the name.
            var (_, _, faulty) = ReadSms(("Obec", new[] { Header, new[] { null, "+421900555666" } }));
            var contact = Assert.Single(faulty);
            Assert.Equal(("", "+421900555666"), (contact.Name ?? "", contact.Phone));
        }

        [Fact]
        public void SmsPhoneInANumberCellStaysTheNumber()
        {
            // A short all-digit number comes back as the same text, and the contact counts as
            // accepted.
            var (saved, _, _) = ReadSms(("Obec", new[] { Header, new[] { "Polícia", "158" } }));
            Assert.Equal("158", Assert.Single(Assert.Single(saved).Contacts).Phone);
        }
    }
}
