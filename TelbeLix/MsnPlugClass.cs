/*
 * Acts as a plug-in that gives a host a fixed identity, an icon and a messenger home form through
 * two interfaces. The host pushes credentials, server address, login state and selection state
 * into plain properties, which store them without checks. _Load makes sure the home form exists
 * and is not disposed, then hands it this instance through MPC so the form can read those values.
 * _ParentFrom returns that same form. OnSetFormSize only collects handlers; nothing in this class
 * raises it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelnoRex_Interface;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace TelbeLix
{
    public class MsnPlugClass : SelnoRex_Tools_Interface, SelnoRex_Page_Interface
    {
        /// <summary>
        /// These fields are filled only by the setters below and stay null until the host assigns
        /// them.
        /// </summary>
        private string _userid, _userno;
        private string _serverip, _userpass;
        /// <summary>
        /// Multicast delegate behind OnSetFormSize; it is null while no handler is attached.
        /// </summary>
        private OnRequestSetFormSize _onsetformsize;

        private bool _islogined = false;
        private bool _isselected = false;
        /// <summary>
        /// 获取功能编号
        /// </summary>
        public string _ID
        {
            get {
                // The same fixed identifier string is returned on every call.
                return "e1e7e15c-2696-4d60-96cd-f496877b6fa6";
            }
        }

        /// <summary>
        /// 获取功能说明
        /// </summary>
        public string _Product
        {
            get { return "Messenger"; }
        }
        /// <summary>
        /// 获取公司特征
        /// </summary>
        public string _Company
        {
            get { return "星河软件"; }
        }

        /// <summary>
        /// 功能根页面展示
        /// </summary>
        public void _Show()
        {
        }

        /// <summary>
        /// 获取代表功能的图片(必须是24X24的缩略图)
        /// </summary>
        public Image _Icon
        {
            get { return global::TelbeLix.Labs.messenger; }
        }

        /// <summary>
        /// 用户帐号
        /// </summary>
        public string _UserNo
        {
            get
            {
                return _userno;
            }
            set
            {
                _userno = value;
            }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string _UserId
        {
            get
            {
                return _userid;
            }
            set
            {
                _userid = value;
            }
        }

        /// <summary>
        /// 用户密码
        /// </summary>
        public string _UserPassWord
        {
            get
            {
                return _userpass;
            }
            set
            {
                _userpass = value;
            }
        }

        /// <summary>
        /// 用户登陆状态
        /// </summary>
        public bool _IsLogined
        {
            get
            {
                return _islogined;
            }
            set
            {
                _islogined = value;
            }
        }

        /// <summary>
        /// 服务器ip
        /// </summary>
        public string _ServerIp
        {
            get
            {
                return _serverip;
            }
            set
            {
                _serverip = value;
            }
        }

        /// <summary>
        /// 设置窗体大小的方法委托
        /// </summary>
        public event OnRequestSetFormSize OnSetFormSize
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot
            // overwrite each other's Combine or Remove result.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _onsetformsize = (OnRequestSetFormSize)Delegate.Combine(_onsetformsize, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _onsetformsize = (OnRequestSetFormSize)Delegate.Remove(_onsetformsize, value);
            }
        }

        /// <summary>
        /// 功能页面的主窗体
        /// </summary>
        public Form _ParentFrom
        {
            get{
                // Returns the field as it is without checking IsDisposed, so after the form closes
                // this can be a disposed form until _Load runs again.
                return msnHome;
            }
        }

        /// <summary>
        /// Created with the instance, so _ParentFrom is non-null even before _Load is called.
        /// </summary>
        MsnMainHome msnHome=new MsnMainHome();
        /// <summary>
        /// 载入窗体
        /// </summary>
        public void _Load()
        {
            // Both the null case and the disposed case create a new form, because a disposed Form
            // cannot be shown again.
            if (msnHome == null)
                msnHome = new MsnMainHome();
            else if (msnHome.IsDisposed)
                msnHome = new MsnMainHome();
            // Assigned on every call, including when the existing form is kept, so the form always
            // refers back to this plug-in.
            msnHome.MPC = this;
        }

        /// <summary>
        /// 当此页面被选择的时候触发
        /// </summary>
        public void _OnSelected() { }


        /// <summary>
        /// 当此页面被选择时
        /// </summary>
        public bool _IsSelected
        {
            get
            {
                return _isselected;
            }
            set
            {
                _isselected = value;
            }
        }
    }
}
