namespace Socket.SocketBase
{
    /// <summary>
    /// 提示框，由界面实现
    /// </summary>
    public interface IMsgBox
    {
        void Show(string message);
    }
}
