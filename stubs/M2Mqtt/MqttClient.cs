/*
 * Stand-in for the M2Mqtt client package (namespace uPLibrary.Networking.M2Mqtt), which no package
 * registry here serves. It holds only what Socket.Net.MqttConn calls and hands the work on to
 * MQTTnet: connect with a client id and credentials, subscribe, unsubscribe, receive messages as
 * text, and report a lost connection.
 */
using MQTTnet;
using System;
using System.Linq;

namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// 同步的MQTT客户端
    /// </summary>
    public class MqttClient
    {
        private readonly string host;
        private readonly int port;
        private readonly MqttClientFactory factory = new MqttClientFactory();
        private readonly IMqttClient client;

        /// <summary>
        /// 收到消息(topic, 内容)
        /// </summary>
        public event Action<string, string> MqttMsgPublishReceived;

        /// <summary>
        /// 已连接的会话断开
        /// </summary>
        public event Action ConnectionClosed;

        public MqttClient(string brokerHostName, int brokerPort)
        {
            host = brokerHostName;
            port = brokerPort;
            client = factory.CreateMqttClient();
            client.ApplicationMessageReceivedAsync += e =>
            {
                MqttMsgPublishReceived?.Invoke(e.ApplicationMessage.Topic, e.ApplicationMessage.ConvertPayloadToString());
                return System.Threading.Tasks.Task.CompletedTask;
            };
            client.DisconnectedAsync += e =>
            {
                if (e.ClientWasConnected)
                {
                    ConnectionClosed?.Invoke();
                }
                return System.Threading.Tasks.Task.CompletedTask;
            };
        }

        public bool IsConnected
        {
            get { return client.IsConnected; }
        }

        /// <summary>
        /// 连接，被拒绝时抛出异常
        /// </summary>
        public void Connect(string clientId, string username, string password, bool cleanSession)
        {
            var options = factory.CreateClientOptionsBuilder()
                .WithTcpServer(host, port)
                .WithClientId(clientId)
                .WithCredentials(username, password)
                .WithCleanSession(cleanSession)
                .Build();
            client.ConnectAsync(options).GetAwaiter().GetResult();
        }

        public void Subscribe(string[] topics)
        {
            var builder = factory.CreateSubscribeOptionsBuilder();
            topics.ToList().ForEach(t => builder.WithTopicFilter(t));
            client.SubscribeAsync(builder.Build()).GetAwaiter().GetResult();
        }

        public void Unsubscribe(string[] topics)
        {
            var builder = factory.CreateUnsubscribeOptionsBuilder();
            topics.ToList().ForEach(t => builder.WithTopicFilter(t));
            client.UnsubscribeAsync(builder.Build()).GetAwaiter().GetResult();
        }

        public void Disconnect()
        {
            if (client.IsConnected)
            {
                client.DisconnectAsync().GetAwaiter().GetResult();
            }
        }
    }
}
