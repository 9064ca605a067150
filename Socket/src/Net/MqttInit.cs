namespace Socket.Net
{
    /// <summary>
    /// MQTT连接参数，登录时由服务端下发
    /// </summary>
    public class MqttInit
    {
        public string host;
        public int port;
        public string clientId;
        /// <summary>
        /// 主题根(一段，不含/)
        /// </summary>
        public string parentTopic;
    }
}
