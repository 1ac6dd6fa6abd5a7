/*
 * A plugin that stores the login and session values the host sets through its properties. When it
 * is selected while logged in, it builds a web page address that carries the user number and
 * password as URL-encoded query parameters, then asks the host to resize its form. Url returns
 * that address only while logged in and null otherwise. The page display flags are fixed values
 * with no setters. The host must set the login state and credentials and call _OnSelected before
 * Url yields anything.
 */
using System.Windows.Forms;
using System.Drawing;
using CysabexMESS_Interface;

namespace 布谷鸟WEB标签接口
{
    public class WebTagPlugin : CysabexMESS_Interface.CysabexMESS_Tools_Interface, CysabexMESS_Interface.CysabexMESS_Page_Web_Interface
    {
        #region 成员
        /// <summary>
        /// Gate checked by both Url and _OnSelected; while it is false, neither one exposes or
        /// builds an address.
        /// </summary>
        bool islogin = false;
        string serverip;
        string userid;
        string username;
        string userno;
        string pass;

        bool isnewwindow = false;
        bool isshowtoolbar = false;
        /// <summary>
        /// The only display flag that defaults to true, so the browser context menu stays enabled.
        /// </summary>
        bool ismenu = true;
        /// <summary>
        /// Stays null until _OnSelected runs while logged in. It is not cleared on logout, but Url
        /// hides it then.
        /// </summary>
        string url = null;
        bool isselected = false;
        #endregion



        #region CysabexMESS_Tools_Interface 成员
        public string _Company
        {
            get { return "quarotec"; }
        }

        public event OnRequestSetFormLocationEventArgsHandler OnSetFormLocation;
        public event OnRequestSetFormSizeEventArgsHandler OnSetFormSize;

        public string _ID
        {
            get { return "45d82fdf-7e6d-4da1-9e6e-bc754cc144b0"; }
        }

        public Image _Icon
        {
            get { return 布谷鸟WEB标签接口.Resource1._19; }
        }

        public bool _IsLogined
        {
            get
            {
                return this.islogin;

            }
            set
            {
                this.islogin = value;
            }
        }

        public string _Product
        {
            get { return "WEB标签链接演示"; }
        }

        public string _ServerIp
        {
            get
            {
                return this.serverip;
            }
            set
            {
                this.serverip = value;
            }
        }

        public void _Show()
        {

        }

        public string _UserId
        {
            get
            {
                return this.userid;
            }
            set
            {
                this.userid = value;
            }
        }

        public string _UserName
        {
            get
            {
                return this.username;
            }
            set
            {
                this.username = value;
            }
        }

        public string _UserNo
        {
            get
            {
                return this.userno;
            }
            set
            {
                this.userno = value;
            }
        }

        public string _UserPassWord
        {
            get
            {
                return this.pass;
            }
            set
            {
                this.pass = value;
            }
        }

        #endregion



        #region CysabexMESS_Page_Web_Interface 成员

        public bool IsNewWindow
        {
            get { return this.isnewwindow; }
        }

        public bool IsShowToolBar
        {
            get { return this.isshowtoolbar; }
        }

        public bool IsWebBrowserContextMenuEnabled
        {
            get { return this.ismenu; }
        }

        public event OnCloseWebPageEventArgsHandler OnCloseWebPage;

        /// <summary>
        /// Reading this before any logged-in selection yields null even when _IsLogined is true,
        /// because url is still unset.
        /// </summary>
        public string Url
        {
            get
            {
                if (this._IsLogined)
                {
                    return this.url;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool _IsSelected
        {
            get
            {
                return this.isselected;
            }
            set
            {
                this.isselected = value;
            }
        }

        public void _OnSelected()
        {
            // A selection while logged out leaves url and the form size untouched.
            if (this.islogin == false)
            {
                return;
            }
            // UrlEncode escapes reserved characters, so a password such as "a&b" becomes "a%26b"
            // and cannot split into an extra parameter.
            this.url = "http://www.cysabex.example/index.htm?UserNo=" + System.Web.HttpUtility.UrlEncode(this._UserNo) + "&UserPass=" + System.Web.HttpUtility.UrlEncode(this._UserPassWord);
            // Requests a form size of 500 by 600, only after the address is built.
            this.OnSetFormSize(this, new Size(500, 600));

        }
        #endregion



    }
}
