/*
 * Server-side plugin that pushes a small HTML welcome page to a user when that user comes online,
 * delivered through the OnSend event. _UserOnline starts a background thread for each login, and
 * that thread runs sendmsg with the user id. sendmsg builds the page, then, inside a lock shared
 * by all such threads, waits two seconds and raises OnSend addressed to that single user. The
 * start, stop, receive and offline hooks do nothing, and the identity properties return constant
 * strings. OnSend must have a subscriber before users come online for the page to be sent.
 */
using System;
using System.Text;
using SisenMESS_Interface;
using System.IO;

namespace 布谷鸟服务器端插件
{
    public class SeverMsgTest_Plugins : SisenMESS_Server_Inteface
    {

        #region 接口定义
        /// <summary>
        /// 用来接收数据发生委托的变量
        /// </summary>
        private OnSendDataEventArgsHandler onsenddata;

        /// <summary>
        /// 接收到数据的事件
        /// </summary>
        public event OnSendDataEventArgsHandler OnSendData
        {
            add
            {
                // Handlers are kept in the private delegate field, which sendmsg invokes directly.
                onsenddata += value;
            }
            remove
            {
                onsenddata -= value;
            }
        }

        //用来接收发送数据的事件变量
        private OnSendEventArgsHandler onsend;

        /// <summary>
        /// 发送数据事件
        /// </summary>
        public event OnSendEventArgsHandler OnSend
        {
            add
            {
                // Subscribers added here are the ones sendmsg calls to deliver the welcome page.
                onsend += value;
            }
            remove
            {
                onsend -= value;
            }
        }

        /// <summary>
        /// 开启布谷鸟服务
        /// </summary>
        public void StartService()
        {  
        }

        /// <summary>
        /// 关闭布谷鸟服务
        /// </summary>
        public void StopService()
        {
        }

        /// <summary>
        /// 插件ID
        /// </summary>
        public string _ID
        {
            get { return "8b0c2606-e804-4f52-af13-b831f1c81abd"; }
        }

        /// <summary>
        /// 插件应用名称
        /// </summary>
        public string _ManageApplicationName
        {
            get { return ""; }
        }

        /// <summary>
        /// 插件产品信息
        /// </summary>
        public string _Product
        {
            get { return "服务器端消息插件演示"; }
        }

        /// <summary>
        /// 插件公司信息，展示用或者用做其他
        /// </summary>
        public string _Company
        {
            get { return "quarotec"; }
        }

        /// <summary>
        /// 收到数据的处理
        /// </summary>
        public void _ReceiveData(object data)
        {
            
        }


        /// <summary>
        /// 用户上线，处理发送数据
        /// </summary>
        public void _UserOnline(string userid, string user_online_type, string userip)
        {
            // Each login gets its own thread, so the caller returns at once instead of waiting out
            // the two-second delay.
            System.Threading.Thread th=new System.Threading.Thread(sendmsg);
            // Background threads do not keep the process alive at shutdown, so a pending welcome
            // can be dropped.
            th.IsBackground=true;
            // The user id becomes the thread argument that sendmsg receives as an object.
            th.Start(userid);
                      

        }

        /// <summary>
        /// 处理用户下线插件
        /// </summary>
        public void _UserOutLine(string userid)
        {
            
        }
        #endregion

        /// <summary>
        /// 同步返回锁
        /// </summary>
        private object lockobj=new object();

        /// <summary>
        /// 发消息处理
        /// </summary>
        /// <param name="userno"></param>
        private void sendmsg(object userno)
        {
            try
            {                
                // The page is built outside the lock, so only the delay and the send are
                // serialized.
                StringBuilder msg=new StringBuilder();                
                msg.AppendLine("<html>");
                msg.AppendLine("<head>");
                msg.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\">");
                msg.AppendLine("<title>欢迎</title>");
                msg.AppendLine("</head>");
                msg.AppendLine("<body>");
                msg.AppendLine("你好，欢迎登录.<br>");
                msg.AppendLine("<a href=\"http://www.baidu.com\" target=\"_blank\">百度</a>");
                msg.AppendLine("</body>");
                msg.AppendLine("</html>");
                SisenSendEventArgs e;

                // Serializes sends across login threads. If three users log in together, the last
                // page goes out about six seconds later, because each holder sleeps two seconds
                // inside the lock.
                lock (lockobj)
                {
                    System.Threading.Thread.Sleep(2000);
                    e = new SisenSendEventArgs();
                    e.IsMsg = false;
                    e.SenderID = "";
                    // Recovered from the thread argument passed in _UserOnline.
                    e.ToUserID = userno.ToString();
                    e.SendToType = SisenSendtoType.SendtoSingle;
                    if (e.IsMsg)
                    {
                        e.Detail = msg.Replace("\n", "<br>");
                    }
                    else
                    {
                        // The whole page text, line breaks included, is encoded as UTF-8 into
                        // SendBytes.
                        e.SendBytes = Encoding.UTF8.GetBytes(msg.ToString());
                    }
                    //发送数据
                    onsend(this, e);
                }

            }
            catch (Exception ex)
            {
               // Any exception is appended to a local text file in the system default encoding
               // rather than escaping the thread, where an unhandled exception would end the
               // process.
               File.AppendAllText(@"c:\111.txt",ex.ToString()+"\r\n",Encoding.Default);            }
        }
    }
}
