// Stand-in for the IM client's plug-in interface assembly (CysabexMESS_Interface): the host
// program is not rebuilt, only the types its plug-ins implement, with the members they list.
using System;
using System.Data;
using System.Drawing;

namespace CysabexMESS_Interface
{
    public delegate void OnRequestSetFormSizeEventArgsHandler(object sender, Size size);
    public delegate void OnRequestSetFormLocationEventArgsHandler(object sender, Point location);
    public delegate void OnSendEventArgsHandler(object sender, object data);
    public delegate void OnGetUserListHandler(object sender);
    public delegate void OnGetWorkGroupHandler(object sender);
    public delegate void OnOpenUserMsgFormEventArgsHandler(object sender, string userid);
    public delegate void OnCloseWebPageEventArgsHandler(object sender);

    /// <summary>
    /// 工具插件：客户端菜单中的一项
    /// </summary>
    public interface CysabexMESS_Tools_Interface
    {
        string _ID { get; }
        string _Product { get; }
        string _Company { get; }
        Image _Icon { get; }
        void _Show();
        string _UserName { get; set; }
        string _UserNo { get; set; }
        string _UserId { get; set; }
        string _ServerIp { get; set; }
        string _UserPassWord { get; set; }
        bool _IsLogined { get; set; }
        event OnRequestSetFormSizeEventArgsHandler OnSetFormSize;
        event OnRequestSetFormLocationEventArgsHandler OnSetFormLocation;
    }

    /// <summary>
    /// 消息插件：接收客户端收到的数据
    /// </summary>
    public interface CysabexMESS_Tools_Msg_Interface
    {
        bool _IsOnline { get; set; }
        void _ReceiveData(object oj);
        void _UpdateUserList(DataTable userlist_dt);
        void _UpdateWorkGroup(DataTable workgroup_dt);
        void _UserOnline(string userid, string user_online_type, string userip);
        void _UserOutLine(string userid);
        event OnSendEventArgsHandler OnSendDate;
        event OnGetUserListHandler OnGetUserList;
        event OnGetWorkGroupHandler OnGetWorkGroup;
        event OnOpenUserMsgFormEventArgsHandler OnOpenUserMsgForm;
    }

    /// <summary>
    /// WEB标签页插件
    /// </summary>
    public interface CysabexMESS_Page_Web_Interface
    {
        bool IsNewWindow { get; }
        bool IsShowToolBar { get; }
        bool IsWebBrowserContextMenuEnabled { get; }
        string Url { get; }
        bool _IsSelected { get; set; }
        void _OnSelected();
        event OnCloseWebPageEventArgsHandler OnCloseWebPage;
    }

    /// <summary>
    /// 用户列表右键菜单插件
    /// </summary>
    public interface CysabexMESS_Tools_UserDropMenu_Interface
    {
        DataTable _SelectedUserData { get; set; }
        string _SelectedUserId { get; set; }
        string _SelectedUserName { get; set; }
        string _SelectedUserNo { get; set; }
        string _ShowText { get; }
    }
}
