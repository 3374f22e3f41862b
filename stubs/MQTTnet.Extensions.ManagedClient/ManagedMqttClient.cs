// Stand-in for MQTTnet 4's managed client (MQTTnet.Extensions.ManagedClient), which is not served for MQTTnet 5:
// a small re-implementation of the MQTTnet 4 managed-client surface (background connect/reconnect loop, remembered
// subscriptions, queued publishing) that hands on to MQTTnet 5's MqttClient.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Exceptions;
using MQTTnet.Packets;

namespace MQTTnet.Extensions.ManagedClient
{
    public interface IManagedMqttClient : IDisposable
    {
        bool IsConnected { get; }
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        event Func<EventArgs, Task> ConnectionStateChangedAsync;
        Task StartAsync(ManagedMqttClientOptions options);
        Task StopAsync();
        Task SubscribeAsync(ICollection<MqttTopicFilter> topicFilters);
        Task EnqueueAsync(MqttApplicationMessage applicationMessage);
    }

    public class ManagedMqttClientOptions
    {
        public MqttClientOptions ClientOptions { get; set; }
        /// <summary>Wait after a failed connection attempt (MQTTnet 4's default: 5 s).</summary>
        public TimeSpan AutoReconnectDelay { get; set; } = TimeSpan.FromSeconds(5);
        /// <summary>How often a quiet connection is checked (MQTTnet 4's default: 1 s).</summary>
        public TimeSpan ConnectionCheckInterval { get; set; } = TimeSpan.FromSeconds(1);
    }

    public class ManagedMqttClientOptionsBuilder
    {
        readonly ManagedMqttClientOptions _options = new ManagedMqttClientOptions();
        MqttClientOptionsBuilder _clientBuilder;

        public ManagedMqttClientOptionsBuilder WithClientOptions(MqttClientOptionsBuilder builder)
        {
            _clientBuilder = builder; return this;
        }

        public ManagedMqttClientOptionsBuilder WithAutoReconnectDelay(TimeSpan value)
        {
            _options.AutoReconnectDelay = value; return this;
        }

        public ManagedMqttClientOptions Build()
        {
            if (_clientBuilder != null) _options.ClientOptions = _clientBuilder.Build();
            if (_options.ClientOptions == null) throw new InvalidOperationException("The ClientOptions cannot be null.");
            return _options;
        }
    }

    /// <summary>
    /// One background loop owns the inner client: it connects (waiting AutoReconnectDelay after a failed attempt,
    /// retrying at once after a lost connection, as MQTTnet 4 did), subscribes every remembered filter after each
    /// connect and new filters as they come, and publishes the queue in order, dequeuing a message only once it is
    /// published (or rejected as unpublishable while connected, which MQTTnet 4 also dropped).
    /// </summary>
    public sealed class ManagedMqttClient : IManagedMqttClient
    {
        readonly object _sync = new object();
        readonly Queue<MqttApplicationMessage> _messages = new Queue<MqttApplicationMessage>();
        readonly Dictionary<string, MqttTopicFilter> _subscriptions = new Dictionary<string, MqttTopicFilter>();
        readonly List<MqttTopicFilter> _newSubscriptions = new List<MqttTopicFilter>();
        readonly SemaphoreSlim _wake = new SemaphoreSlim(0);
        CancellationTokenSource _cts;
        Task _loop;
        bool _reportedConnected;

        public ManagedMqttClient(IMqttClient client)
        {
            InternalClient = client ?? throw new ArgumentNullException(nameof(client));
            client.ApplicationMessageReceivedAsync += e => InvokeAsync(ApplicationMessageReceivedAsync, e);
            client.DisconnectedAsync += e => { Wake(); return Task.CompletedTask; };
        }

        public IMqttClient InternalClient { get; }
        public ManagedMqttClientOptions Options { get; private set; }
        public bool IsConnected => InternalClient.IsConnected;
        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        public event Func<EventArgs, Task> ConnectionStateChangedAsync;

        /// <summary>Starts the background loop and returns at once; the connection follows.</summary>
        public Task StartAsync(ManagedMqttClientOptions options)
        {
            if (options?.ClientOptions == null) throw new ArgumentException("The client options are not set.", nameof(options));
            lock (_sync)
            {
                if (_loop != null) throw new InvalidOperationException("The managed client is already started.");
                Options = options;
                _cts = new CancellationTokenSource();
                CancellationToken ct = _cts.Token;
                _loop = Task.Run(() => RunAsync(ct));
            }
            return Task.CompletedTask;
        }

        /// <summary>Stops the loop and disconnects cleanly; queued messages and subscriptions are kept.</summary>
        public async Task StopAsync()
        {
            Task loop;
            CancellationTokenSource cts;
            lock (_sync) { loop = _loop; cts = _cts; _loop = null; _cts = null; }
            if (loop == null) return;
            cts.Cancel();
            await loop.ConfigureAwait(false);
            cts.Dispose();
            if (InternalClient.IsConnected)
                await InternalClient.DisconnectAsync(new MqttClientDisconnectOptionsBuilder().Build(), CancellationToken.None).ConfigureAwait(false);
            await ReportStateAsync().ConfigureAwait(false);
        }

        public Task SubscribeAsync(ICollection<MqttTopicFilter> topicFilters)
        {
            if (topicFilters == null) throw new ArgumentNullException(nameof(topicFilters));
            lock (_sync)
                foreach (MqttTopicFilter f in topicFilters) { _subscriptions[f.Topic] = f; _newSubscriptions.Add(f); }
            Wake();
            return Task.CompletedTask;
        }

        public Task EnqueueAsync(MqttApplicationMessage applicationMessage)
        {
            if (applicationMessage == null) throw new ArgumentNullException(nameof(applicationMessage));
            lock (_sync) _messages.Enqueue(applicationMessage);
            Wake();
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            lock (_sync) { _cts?.Cancel(); _cts = null; _loop = null; }
            InternalClient.Dispose();
        }

        async Task RunAsync(CancellationToken ct)
        {
            bool subscribeAll = true, connecting = false;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    if (!InternalClient.IsConnected)
                    {
                        await ReportStateAsync().ConfigureAwait(false);
                        connecting = true;
                        await InternalClient.ConnectAsync(Options.ClientOptions, ct).ConfigureAwait(false);
                        connecting = false;
                        subscribeAll = true;
                        await ReportStateAsync().ConfigureAwait(false);
                    }
                    await SubscribePendingAsync(subscribeAll, ct).ConfigureAwait(false);
                    subscribeAll = false;
                    await PublishQueuedAsync(ct).ConfigureAwait(false);
                    await _wake.WaitAsync(Options.ConnectionCheckInterval, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception)
                {
                    // Connect failed (waits the reconnect delay) or the connection was lost mid-operation (retried at
                    // once; a failure while still connected is retried after the check interval).
                    bool connected = InternalClient.IsConnected;
                    await ReportStateAsync().ConfigureAwait(false);
                    TimeSpan delay = connecting ? Options.AutoReconnectDelay : connected ? Options.ConnectionCheckInterval : TimeSpan.Zero;
                    connecting = false;
                    try { await Task.Delay(delay, ct).ConfigureAwait(false); }
                    catch (OperationCanceledException) { break; }
                }
            }
        }

        async Task SubscribePendingAsync(bool all, CancellationToken ct)
        {
            List<MqttTopicFilter> filters;
            lock (_sync) filters = new List<MqttTopicFilter>(all ? _subscriptions.Values : _newSubscriptions);
            if (filters.Count > 0)
            {
                MqttClientSubscribeOptionsBuilder b = new MqttClientSubscribeOptionsBuilder();
                foreach (MqttTopicFilter f in filters) b.WithTopicFilter(f);
                try { await InternalClient.SubscribeAsync(b.Build(), ct).ConfigureAwait(false); }
                catch (Exception e) when (IsRejection(e)) { } // e.g. an invalid filter: not retried, as in MQTTnet 4
            }
            lock (_sync) _newSubscriptions.RemoveAll(filters.Contains);
        }

        async Task PublishQueuedAsync(CancellationToken ct)
        {
            while (InternalClient.IsConnected)
            {
                MqttApplicationMessage m;
                lock (_sync)
                {
                    if (_messages.Count == 0) return;
                    m = _messages.Peek();
                }
                try { await InternalClient.PublishAsync(m, ct).ConfigureAwait(false); }
                catch (Exception e) when (IsRejection(e)) { } // e.g. an invalid topic: dropped, as in MQTTnet 4
                lock (_sync) _messages.Dequeue();
            }
        }

        bool IsRejection(Exception e)
        {
            return !(e is MqttCommunicationException || e is OperationCanceledException) && InternalClient.IsConnected;
        }

        async Task ReportStateAsync()
        {
            bool connected = InternalClient.IsConnected;
            if (connected == _reportedConnected) return;
            _reportedConnected = connected;
            try { await InvokeAsync(ConnectionStateChangedAsync, EventArgs.Empty).ConfigureAwait(false); }
            catch (Exception) { } // a failing handler must not stop the loop
        }

        void Wake()
        {
            if (_wake.CurrentCount == 0) _wake.Release();
        }

        static async Task InvokeAsync<T>(Func<T, Task> handlers, T args)
        {
            if (handlers == null) return;
            foreach (Func<T, Task> h in handlers.GetInvocationList()) await h(args).ConfigureAwait(false);
        }
    }
}
