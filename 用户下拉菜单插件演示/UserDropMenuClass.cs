/*
 * Holds the state a host application sets on a user drop-down menu plugin, and opens a window for
 * the chosen user. The host writes login details, server address and the selected user's id, name,
 * number and data table through the settable properties. The read-only properties supply fixed
 * identity text and an icon for listing the plugin. _Show reads the selected-user fields, so they
 * should be set before it is called.
 */
namespace 用户下拉菜单插件演示
{
    using CysabexMESS_Interface;
    using System.Data;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class UserDropMenuClass : CysabexMESS_Tools_Interface, CysabexMESS_Tools_UserDropMenu_Interface
    {
        /// <summary>
        /// Fixed identifier returned unchanged by _ID. No code shown here ever changes it.
        /// </summary>
        private string _id = "wexewasq-12c6-4f04-9665-e271346497nm";
        private bool _isLogined = false;
        private string _pass;
        private string _selectedUserid;
        private string _selectedUserName;
        private string _selectedUserNo;
        private string _serverip = null;
        /// <summary>
        /// Backs both _SelectedUserData and the table handed to Form1 in _Show. It stays null until
        /// the host assigns it.
        /// </summary>
        private DataTable _userdata;
        private string _userid;
        private string _username;
        private string _userno;

        public event OnRequestSetFormLocationEventArgsHandler OnSetFormLocation;

        public event OnRequestSetFormSizeEventArgsHandler OnSetFormSize;

        public string _Company
        {
            get
            {
                return "CysabexStudio";
            }
        }

        public string _ID
        {
            get
            {
                return this._id;
            }
        }

        public Image _Icon
        {
            get
            {
                return Resource1.sss;
            }
        }

        public bool _IsLogined
        {
            get
            {
                return this._isLogined;
            }
            set
            {
                this._isLogined = value;
            }
        }

        public string _Product
        {
            get
            {
                return "用户下拉菜单演示";
            }
        }

        public string _ServerIp
        {
            get
            {
                return this._serverip;
            }
            set
            {
                this._serverip = value;
            }
        }

        /// <summary>
        /// Each call builds and shows a new modeless window and returns at once. Repeated calls
        /// therefore leave several windows open.
        /// </summary>
        public void _Show()
        {
            Form1 form = new Form1();
            // Null selection fields are joined as empty text. For example, name "A", number "n1"
            // and id "7" give the title "姓名:A    用户名:n1    用户编号:7".
            form.Text = "姓名:" + this._SelectedUserName + "    用户名:" + this._SelectedUserNo + "    用户编号:" + this._SelectedUserId;
            // DataTable is a reference type, so the form receives the same table object the host
            // set, not a copy.
            form.dt = this._userdata;
            form.Show();
        }

        public string _UserId
        {
            get
            {
                return this._userid;
            }
            set
            {
                this._userid = value;
            }
        }

        public string _UserName
        {
            get
            {
                return this._username;
            }
            set
            {
                this._username = value;
            }
        }

        public string _UserNo
        {
            get
            {
                return this._userno;
            }
            set
            {
                this._userno = value;
            }
        }

        public string _UserPassWord
        {
            get
            {
                return this._pass;
            }
            set
            {
                this._pass = value;
            }
        }

        /// <summary>
        /// The getter returns the stored table object itself, and _Show passes that same object to
        /// the form.
        /// </summary>
        public DataTable _SelectedUserData
        {
            get
            {
                return this._userdata;
            }
            set
            {
                this._userdata = value;
            }
        }

        public string _SelectedUserId
        {
            get
            {
                return this._selectedUserid;
            }
            set
            {
                this._selectedUserid = value;
            }
        }

        public string _SelectedUserName
        {
            get
            {
                return this._selectedUserName;
            }
            set
            {
                this._selectedUserName = value;
            }
        }

        public string _SelectedUserNo
        {
            get
            {
                return this._selectedUserNo;
            }
            set
            {
                this._selectedUserNo = value;
            }
        }

        /// <summary>
        /// Returns fixed menu text, separate from the product name given by _Product.
        /// </summary>
        public string _ShowText
        {
            get
            {
                return "用户菜单演示";
            }
        }
    }
}
