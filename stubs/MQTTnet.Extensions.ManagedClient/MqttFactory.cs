// Stand-in for MQTTnet 4's managed client (MQTTnet.Extensions.ManagedClient), which is not served for MQTTnet 5:
// MQTTnet 4's MqttFactory and the MQTTnet.Client namespace, kept so MQTTnet 4 code compiles; it hands on to
// MQTTnet 5's MqttClient (created by MqttClientFactory).
using MQTTnet.Extensions.ManagedClient;

namespace MQTTnet
{
    /// <summary>MQTTnet 4's factory; MQTTnet 5 calls it MqttClientFactory and has no managed client.</summary>
    public class MqttFactory
    {
        readonly MqttClientFactory _factory = new MqttClientFactory();

        public IManagedMqttClient CreateManagedMqttClient()
        {
            return new ManagedMqttClient(_factory.CreateMqttClient());
        }

        public MqttTopicFilterBuilder CreateTopicFilterBuilder()
        {
            return _factory.CreateTopicFilterBuilder();
        }
    }
}

namespace MQTTnet.Client
{
    /// <summary>MQTTnet 4 option helpers that MQTTnet 5 spells differently.</summary>
    public static class MqttClientOptionsBuilderExtensions
    {
        /// <summary>MQTTnet 4's WithTls(): TLS with default certificate validation.</summary>
        public static MqttClientOptionsBuilder WithTls(this MqttClientOptionsBuilder builder)
        {
            return builder.WithTlsOptions(o => o.UseTls(true));
        }
    }
}
