/*
 * One broker connection. It keeps the subscribed topics in topics and subscribes them again on
 * every connect; the client's own topics (p2p results and the token-expiry notice) are always
 * subscribed and survive UnSubscribe(). A lost connection raises ReConnectEvent once and the
 * instance does nothing more: the handler builds a new MqttConn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uPLibrary.Networking.M2Mqtt;

namespace Socket.Net
{
    public class MqttConn
    {
        private readonly MqttInit init;
        private MqttClient client;
        private bool closing;
        private System.Threading.Timer retry;

        /// <summary>
        /// 当前订阅的主题
        /// </summary>
        public List<string> topics = new List<string>();

        /// <summary>
        /// 收到消息(topic, 内容)
        /// </summary>
        public event Action<string, string> CommLineEvent;

        /// <summary>
        /// 连接断开，需要重建连接
        /// </summary>
        public event Action ReConnectEvent;

        public MqttConn(MqttInit init)
        {
            this.init = init;
        }

        private string[] OwnTopics
        {
            get { return new string[] { init.parentTopic + "/p2p/" + init.clientId, init.parentTopic + "/tokenExpireNotice/" + init.clientId }; }
        }

        /// <summary>
        /// 用客户端ID和令牌连接，并订阅所有主题
        /// </summary>
        public void Connect(string token, bool cleanSession)
        {
            var c = new MqttClient(init.host, init.port);
            client = c;
            client.MqttMsgPublishReceived += (topic, message) => CommLineEvent?.Invoke(topic, message);
            client.ConnectionClosed += () => Lost(c);
            try
            {
                client.Connect(init.clientId, init.clientId, token, cleanSession);
                lock (topics)
                {
                    client.Subscribe(OwnTopics.Concat(topics).ToArray());
                }
            }
            catch (Exception)
            {
                // Connection refused or broker unreachable: ask for a new connection in 5 s.
                retry = new System.Threading.Timer(_ => Lost(c), null, 5000, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Only the current client, when not closed on purpose, asks for a new connection.
        /// </summary>
        private void Lost(MqttClient c)
        {
            if (!closing && client == c)
            {
                ReConnectEvent?.Invoke();
            }
        }

        public void Subscribe(string[] topics)
        {
            lock (this.topics)
            {
                var added = topics.Where(t => !this.topics.Contains(t)).ToArray();
                this.topics.AddRange(added);
                if (client != null && client.IsConnected && added.Length > 0)
                {
                    client.Subscribe(added);
                }
            }
        }

        /// <summary>
        /// 取消订阅；不传参数时取消全部(自身主题除外)
        /// </summary>
        public void UnSubscribe(string[] topics = null)
        {
            lock (this.topics)
            {
                var removed = (topics ?? this.topics.ToArray()).Where(t => this.topics.Remove(t)).ToArray();
                if (client != null && client.IsConnected && removed.Length > 0)
                {
                    client.Unsubscribe(removed);
                }
            }
        }

        /// <summary>
        /// 用新令牌重连本连接
        /// </summary>
        public void ReConnect(string aliToken)
        {
            dis();
            closing = false;
            Connect(aliToken, false);
        }

        public void dis()
        {
            closing = true;
            client?.Disconnect();
        }
    }
}
