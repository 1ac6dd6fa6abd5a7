// Example host: stands in for the IM client, its server and the Messenger page host, which are
// not rebuilt. It loads every plug-in from the product assembly and calls them as those hosts do;
// in the MSN service's place it hands the Messenger page a few contacts and switches their status.
// Usage: mono Host.exe [userno password]
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CysabexMESS_Interface;
using MSNPSharp;
using SelnoRex_Interface;
using SisenMESS_Interface;

class Host : Form
{
    /// <summary>
    /// Each plug-in is created once. The loops below test every object against each interface
    /// separately, so one object can fill several roles.
    /// </summary>
    List<object> plugins = new List<object>();
    DataTable users = new DataTable();
    DataGridView userGrid = new DataGridView();
    TabControl pages = new TabControl();
    TextBox incoming = new TextBox();
    MenuStrip menu = new MenuStrip();
    /// <summary>
    /// All four stay null unless two arguments are given, and the rest of the host treats a null
    /// userNo as not logged in.
    /// </summary>
    string userNo, password, userId, userName;

    [STAThread]
    static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        Application.Run(new Host(args));
    }

    Host(string[] args)
    {
        Text = "Host";
        Width = 900;
        Height = 600;
        users.Columns.Add("id");
        users.Columns.Add("number");
        users.Columns.Add("name");
        users.Rows.Add("1", "1001", "张三");
        users.Rows.Add("2", "1002", "李四");
        users.Rows.Add("3", "1003", "王五");
        if (args.Length >= 2)
        {
            userNo = args[0];
            password = args[1];
            // The number is quoted for the DataTable filter, with its single quotes doubled. 1002
            // finds id 2 and name 李四, while an unknown number such as 9999 becomes its own id and
            // name.
            DataRow[] me = users.Select("number = '" + userNo.Replace("'", "''") + "'");
            userId = me.Length > 0 ? (string)me[0]["id"] : userNo;
            userName = me.Length > 0 ? (string)me[0]["name"] : userNo;
        }

        foreach (Type t in typeof(DllInfo).Assembly.GetTypes())
        {
            // Abstract classes and interfaces are skipped. Activator.CreateInstance needs a public
            // parameterless constructor and throws without one.
            if (!t.IsAbstract && (typeof(CysabexMESS_Tools_Interface).IsAssignableFrom(t) || typeof(SelnoRex_Tools_Interface).IsAssignableFrom(t)
                || typeof(SelnoRex_Page_Interface).IsAssignableFrom(t) || typeof(SisenMESS_Server_Inteface).IsAssignableFrom(t)))
                plugins.Add(Activator.CreateInstance(t));
        }

        ToolStripMenuItem tools = new ToolStripMenuItem(DllInfo.OtherDllName);
        menu.Items.Add(tools);
        ContextMenuStrip userMenu = new ContextMenuStrip();
        foreach (object p in plugins)
        {
            CysabexMESS_Tools_Interface ct = p as CysabexMESS_Tools_Interface;
            if (ct != null)
            {
                // The login fields are set only when a user was given; otherwise the plug-ins keep
                // their own defaults.
                if (userNo != null)
                {
                    ct._UserNo = userNo;
                    ct._UserId = userId;
                    ct._UserName = userName;
                    ct._UserPassWord = password;
                    ct._ServerIp = "127.0.0.1";
                    ct._IsLogined = true;
                }
                // A plug-in's size request resizes the whole host window.
                ct.OnSetFormSize += delegate(object sender, System.Drawing.Size size) { Size = size; };
                tools.DropDownItems.Add(ct._Product, ct._Icon, delegate { ct._Show(); });
            }
            SelnoRex_Tools_Interface st = p as SelnoRex_Tools_Interface;
            if (st != null)
            {
                if (userNo != null)
                {
                    st._UserNo = userNo;
                    st._UserId = userId;
                    st._UserPassWord = password;
                    st._ServerIp = "127.0.0.1";
                    st._IsLogined = true;
                }
                tools.DropDownItems.Add(st._Product, st._Icon, delegate { st._Show(); });
            }
            CysabexMESS_Tools_UserDropMenu_Interface um = p as CysabexMESS_Tools_UserDropMenu_Interface;
            if (um != null)
                userMenu.Items.Add(um._ShowText, null, delegate { ShowUserMenu(um); });
            CysabexMESS_Page_Web_Interface web = p as CysabexMESS_Page_Web_Interface;
            if (web != null)
                AddWebPage(web);
            SelnoRex_Page_Interface page = p as SelnoRex_Page_Interface;
            if (page != null)
                AddMessengerPage(page);
        }
        pages.SelectedIndexChanged += delegate { SelectPage(); };

        userGrid.DataSource = users;
        userGrid.ReadOnly = true;
        userGrid.AllowUserToAddRows = false;
        userGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        userGrid.ContextMenuStrip = userMenu;
        userGrid.Dock = DockStyle.Left;
        userGrid.Width = 300;
        pages.Dock = DockStyle.Fill;
        Panel bottom = new Panel();
        bottom.Dock = DockStyle.Bottom;
        bottom.Height = 30;
        incoming.Dock = DockStyle.Fill;
        Button send = new Button();
        send.Text = "Send";
        send.Dock = DockStyle.Right;
        // Send stands in for the client receiving data: the box's text goes as UTF-8 bytes to
        // every message plug-in.
        send.Click += delegate { Receive(Encoding.UTF8.GetBytes(incoming.Text)); };
        bottom.Controls.Add(incoming);
        bottom.Controls.Add(send);
        // WinForms docks from the end of the collection. The menu, the bottom panel and the grid
        // therefore take their edges first, and pages fills what is left. The bottom panel follows
        // the same rule, so the button takes the right edge before the text box fills.
        Controls.Add(pages);
        Controls.Add(userGrid);
        Controls.Add(bottom);
        Controls.Add(menu);
        MainMenuStrip = menu;
        // Servers start only once the window is shown, because their send handler calls
        // BeginInvoke, which needs a window handle. SelectPage also runs here so that the tab
        // shown at start is marked selected.
        Shown += delegate { StartServers(); SelectPage(); };
        FormClosed += delegate
        {
            foreach (object p in plugins)
                if (p is SisenMESS_Server_Inteface)
                    ((SisenMESS_Server_Inteface)p).StopService();
        };
    }

    void ShowUserMenu(CysabexMESS_Tools_UserDropMenu_Interface um)
    {
        // The menu plug-in must also implement CysabexMESS_Tools_Interface, since _Show is reached
        // through a cast that throws InvalidCastException otherwise.
        if (userGrid.CurrentRow == null)
            return;
        // Only the grid's current row is used. The plug-in gets it both as fields and as a one-row
        // copy with the same columns, so edits to that table never reach users.
        DataRow row = ((DataRowView)userGrid.CurrentRow.DataBoundItem).Row;
        DataTable data = users.Clone();
        data.ImportRow(row);
        um._SelectedUserId = (string)row["id"];
        um._SelectedUserNo = (string)row["number"];
        um._SelectedUserName = (string)row["name"];
        um._SelectedUserData = data;
        ((CysabexMESS_Tools_Interface)um)._Show();
    }

    void AddWebPage(CysabexMESS_Page_Web_Interface web)
    {
        // A web plug-in must also be a tool plug-in to give its tab a title. The label shows its
        // Url once the tab is selected, and turning UseMnemonic off keeps any & characters
        // visible.
        TabPage tab = new TabPage(((CysabexMESS_Tools_Interface)web)._Product);
        Label url = new Label();
        url.Dock = DockStyle.Fill;
        url.UseMnemonic = false;
        tab.Controls.Add(url);
        tab.Tag = web;
        pages.TabPages.Add(tab);
    }

    void AddMessengerPage(SelnoRex_Page_Interface page)
    {
        page._Load();
        // The page's form is read after _Load. Further down it is cast to MsnMainHome, so a page
        // plug-in with any other form type throws InvalidCastException.
        Form form = page._ParentFrom;
        // A form can only be placed in a tab after TopLevel is turned off, because WinForms
        // refuses to add a top-level control to another control.
        form.TopLevel = false;
        form.FormBorderStyle = FormBorderStyle.None;
        form.Dock = DockStyle.Fill;
        TabPage tab = new TabPage(form.Text);
        tab.Tag = page;
        tab.Controls.Add(form);
        pages.TabPages.Add(tab);
        form.Show();

        // In the MSN service's place: a few contacts in two groups, and a menu to switch them.
        TelbeLix.MsnMainHome home = (TelbeLix.MsnMainHome)form;
        ToolStripMenuItem status = new ToolStripMenuItem("联系人状态");
        string[,] contacts = { { "好友", "alice@example.com" }, { "好友", "bob@example.com" }, { "同事", "carol@example.com" } };
        for (int i = 0; i < contacts.GetLength(0); i++)
        {
            Contact c = new Contact(contacts[i, 1]);
            home.AddContact(contacts[i, 0], c);
            // c is declared inside the loop, so each menu item toggles its own contact. An online
            // contact (any state but Offline) goes Offline and an offline one goes Online, which
            // raises the stub's ContactOnline or ContactOffline event.
            status.DropDownItems.Add(c.Mail, null, delegate { c.Status = c.Online ? PresenceStatus.Offline : PresenceStatus.Online; });
        }
        menu.Items.Add(status);
    }

    void SelectPage()
    {
        // Every tab is visited so that pages left behind get _IsSelected set to false. Only the
        // selected page gets _OnSelected, and a web tab's label is refreshed afterwards with the
        // plug-in's Url.
        foreach (TabPage tab in pages.TabPages)
        {
            bool selected = tab == pages.SelectedTab;
            CysabexMESS_Page_Web_Interface web = tab.Tag as CysabexMESS_Page_Web_Interface;
            SelnoRex_Page_Interface page = tab.Tag as SelnoRex_Page_Interface;
            if (web != null)
            {
                web._IsSelected = selected;
                if (selected)
                {
                    web._OnSelected();
                    tab.Controls[0].Text = "Url: " + web.Url;
                }
            }
            if (page != null)
            {
                page._IsSelected = selected;
                if (selected)
                    page._OnSelected();
            }
        }
    }

    void StartServers()
    {
        foreach (object p in plugins)
        {
            SisenMESS_Server_Inteface server = p as SisenMESS_Server_Inteface;
            if (server == null)
                continue;
            // The handler is attached before StartService so that sends made during start-up are
            // caught. Only sends that carry bytes and are addressed to the current user are passed
            // on, marshalled to the UI thread. With no login, userId is null, so only sends with a
            // null ToUserID pass.
            server.OnSend += delegate(object sender, SisenSendEventArgs e)
            {
                if (e.ToUserID == userId && e.SendBytes != null)
                    BeginInvoke(new MethodInvoker(delegate { Receive(e.SendBytes); }));
            };
            server.StartService();
            // A logged-in user is reported online to each server, with online type "0" and the
            // loopback address.
            if (userNo != null)
                server._UserOnline(userId, "0", "127.0.0.1");
        }
    }

    void Receive(byte[] data)
    {
        foreach (object p in plugins)
            if (p is CysabexMESS_Tools_Msg_Interface)
                ((CysabexMESS_Tools_Msg_Interface)p)._ReceiveData(data);
    }
}
