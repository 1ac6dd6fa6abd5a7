// Stand-in for the IM server's plug-in interface assembly (SisenMESS_Interface): the server is
// not rebuilt, only the types its plug-ins implement and the send arguments they raise.
using System;
using System.Text;

namespace SisenMESS_Interface
{
    public delegate void OnSendEventArgsHandler(object sender, SisenSendEventArgs e);
    public delegate void OnSendDataEventArgsHandler(object sender, object data);

    public enum SisenSendtoType
    {
        SendtoSingle
    }

    /// <summary>
    /// 服务器要发送的数据
    /// </summary>
    public class SisenSendEventArgs : EventArgs
    {
        public bool IsMsg;
        public string SenderID;
        public string ToUserID;
        public SisenSendtoType SendToType;
        public StringBuilder Detail;
        public byte[] SendBytes;
    }

    /// <summary>
    /// 服务器端插件
    /// </summary>
    public interface SisenMESS_Server_Inteface
    {
        event OnSendDataEventArgsHandler OnSendData;
        event OnSendEventArgsHandler OnSend;
        void StartService();
        void StopService();
        string _ID { get; }
        string _ManageApplicationName { get; }
        string _Product { get; }
        string _Company { get; }
        void _ReceiveData(object data);
        void _UserOnline(string userid, string user_online_type, string userip);
        void _UserOutLine(string userid);
    }
}
