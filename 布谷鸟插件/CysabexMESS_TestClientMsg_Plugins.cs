/*
 * Acts as a host-loaded plugin that shows a message-list window on demand and turns incoming raw
 * data into pop-up notifications that are also saved to disk. The host assigns the user and login
 * properties, and _Show refuses to open anything until _IsLogined is true. Incoming data reaches
 * _ReceiveData, which hands it to GoMSG. GoMSG decodes the bytes, displays them in a form at the
 * lower right of the primary screen and writes them to an .html file. The storage folder depends
 * on the static account number, so every instance writes to the folder of whichever account was
 * set last.
 */
using System;
using System.Text;
using CysabexMESS_Interface;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.IO;

namespace 布谷鸟插件
{
    /// <summary>
    /// The user-list, work-group and online/offline notifications are accepted and ignored, so only
    /// raw data reaching _ReceiveData has any visible effect.
    /// </summary>
    public class CysabexMESS_TestClientMsg_Plugins : CysabexMESS_Tools_Interface, CysabexMESS_Tools_Msg_Interface
    {
        #region 接口
        #region 加载时获取信息
        /// <summary>
        /// 工具ID
        /// </summary>
        public string _ID
        {
            get { return "8b0c2606-e804-4f52-af13-b831f1c81abd"; }
        }
        /// <summary>
        /// 工具名称
        /// </summary>
        public string _Product
        {
            get { return "客户消息插件演示"; }
        }
        /// <summary>
        /// 制造商
        /// </summary>
        public string _Company
        {
            get { return "示例开发组"; }
        }
        #endregion
        #region 右键菜单调用
        /// <summary>
        /// 显示方法
        /// </summary>
        public void _Show()
        {
            if (!_IsLogined)
                return;//如果用户没有登陆则不显示
            try
            {
                // Three cases: no window yet, a window the user has closed (disposed, so it cannot
                // be shown again and must be recreated), or a live window that is shown again and
                // brought to the front.
                if (this.msgListForm == null)
                {
                    this.msgListForm = new ListFrom();
                    this.msgListForm.Show();
                }
                else if (this.msgListForm.IsDisposed){
                    this.msgListForm = new ListFrom();
                    this.msgListForm.Show();
                }
                else{
                    this.msgListForm.Show();
                    this.msgListForm.Activate();
                }
            }
            catch { }
        }
        /// <summary>
        /// 图标
        /// </summary>
        public Image _Icon
        {
            get { return Resource1.network_nei; }
        }
        #endregion
        #region 自动赋值
        string _userid;
        /// <summary>
        /// 用户名
        /// </summary>
        public string _UserName
        {
            get { return _username; }
            set { _username = value; }
        }
        /// <summary>
        /// Static, unlike the other fields, because the static GetMsgFolder reads it; setting
        /// _UserNo on any instance changes the folder for all of them.
        /// </summary>
        static string _userno;
        /// <summary>
        /// 账号
        /// </summary>
        public string _UserNo
        {
            get { return _userno; }
            set { _userno = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string _UserId
        {
            get { return _userid; }
            set { _userid = value; }
        }
        string _serverip;
        /// <summary>
        /// 服务器ip
        /// </summary>
        public string _ServerIp
        {
            get { return _serverip; }
            set { _serverip = value; }
        }
        string _userpass;
        /// <summary>
        /// 密码
        /// </summary>
        public string _UserPassWord
        {
            get { return _userpass; }
            set { _userpass = value; }
        }
        bool _islogined = false;
        string _username;
        /// <summary>
        /// 是否登陆
        /// </summary>
        public bool _IsLogined
        {
            get { return _islogined; }
            set { _islogined = value; }
        }

        public event OnRequestSetFormSizeEventArgsHandler OnSetFormSize;

        public event OnRequestSetFormLocationEventArgsHandler OnSetFormLocation;

        ListFrom msgListForm = null;
        #endregion

        #endregion
        #region 集成接口
        private bool isonline = false;

        public bool _IsOnline
        {
            get { return isonline; }
            set { isonline = value; }
        }


        public void _ReceiveData(object oj)
        {
            GoMSG(oj);
        }

        public void _UpdateUserList(DataTable userlist_dt)
        {
        }

        public void _UpdateWorkGroup(DataTable workgroup_dt)
        {
        }

        public void _UserOnline(string userid, string user_online_type, string userip)
        {
        }

        public void _UserOutLine(string userid)
        {
        }

        public event OnSendEventArgsHandler OnSendDate;

        public event OnGetUserListHandler OnGetUserList;

        public event OnGetWorkGroupHandler OnGetWorkGroup;

        #endregion
        #region 接口2
        /// <summary>
        /// 收到用户消息
        /// </summary>
        /// <param name="obj">消息内容</param>
        public void GoMSG(object obj)
        {
            try
            {
                byte[] buff = obj as byte[];
                // Payloads that are not byte arrays, including null, are dropped with no window
                // and no file.
                if (buff == null)
                    return;
                Directory.CreateDirectory(GetMsgFolder);
                // The timestamp goes down to ten-thousandths of a second; two messages in the same
                // tick get the same name, and the second overwrites the first, since the writer
                // does not append.
                string filename = GetMsgFolder + "\\" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".html";
                string Msg_Str = System.Text.UTF8Encoding.UTF8.GetString(buff);

                MForm msgForm = new MForm();//弹出消息窗体
                // Aligns the form's right and bottom edges with the working area, e.g. 1920x1040
                // with a 300x200 form gives Left 1620 and Top 840.
                msgForm.Left = Screen.PrimaryScreen.WorkingArea.Width - msgForm.Width;
                msgForm.Top = Screen.PrimaryScreen.WorkingArea.Height - msgForm.Height;
                // The form carries the path of the file this message is saved to.
                msgForm.Tag = filename;
                msgForm.Show();
                msgForm.Show_Text(Msg_Str);
                // The file is written only after the form is shown, so an error while saving still
                // leaves the pop-up on screen, and the catch hides the error.
                StreamWriter sw = new StreamWriter(filename, false, System.Text.Encoding.UTF8);//保存收到的消息文件
                sw.Write(Msg_Str);
                sw.Dispose();
            }
            catch { }
        }

        public static string GetMsgFolder
        {
            // Resolves to Personal\CysabexMESS\<account>\TestClientMsg; with _userno still null,
            // the account part is empty.
            get { return System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\CysabexMESS\\" + _userno + "\\TestClientMsg"; }
        }

        public event OnOpenUserMsgFormEventArgsHandler OnOpenUserMsgForm;
        #endregion
    }
}
