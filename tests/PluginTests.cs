/*
 * These tests drive each plugin through its public members and then inspect the WinForms windows
 * it opens via Application.OpenForms. Every test shares that process-wide form list, so parallel
 * runs are turned off. Dispose closes all forms after each test, so the Single() lookups in the
 * next test find only that test's own windows.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MSNPSharp;
using TelbeLix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests : IDisposable
{
    public void Dispose()
    {
        // ToArray takes a snapshot first, because closing a form removes it from OpenForms during
        // the loop.
        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            f.Close();
    }

    [Fact]
    public void ClientMsgPluginSavesAndShowsMessagesAndListsThemWhenLoggedIn()
    {
        var p = new 布谷鸟插件.CysabexMESS_TestClientMsg_Plugins();
        // A GUID in "N" format adds 32 hex digits, so each run uses a different user number.
        p._UserNo = "t" + Guid.NewGuid().ToString("N");
        Assert.NotNull(p._Icon);
        p._ReceiveData(Encoding.UTF8.GetBytes("你好 hello"));
        // A payload that is not a byte array must be ignored, because the check below expects
        // exactly one saved file.
        p._ReceiveData("not bytes");

        string[] files = Directory.GetFiles(布谷鸟插件.CysabexMESS_TestClientMsg_Plugins.GetMsgFolder, "*.html");
        Assert.Single(files);
        Assert.Equal("你好 hello", File.ReadAllText(files[0], Encoding.UTF8));
        var popup = Application.OpenForms.OfType<布谷鸟插件.MForm>().Single();
        Assert.Equal("你好 hello", popup.Controls[0].Text);

        // Before login, _Show must open no list. After _IsLogined is set, it opens a ListFrom
        // whose items hold the saved file's name.
        p._Show();
        Assert.Empty(Application.OpenForms.OfType<布谷鸟插件.ListFrom>());
        p._IsLogined = true;
        p._Show();
        var list = (ListBox)Application.OpenForms.OfType<布谷鸟插件.ListFrom>().Single().Controls[0];
        Assert.Equal(new object[] { Path.GetFileName(files[0]) }, list.Items.Cast<object>().ToArray());
    }

    [Fact]
    public void ServerPluginGreetsUserComingOnline()
    {
        var s = new 布谷鸟服务器端插件.SeverMsgTest_Plugins();
        SisenMESS_Interface.SisenSendEventArgs sent = null;
        var done = new ManualResetEvent(false);
        s.OnSend += (sender, e) => { sent = e; done.Set(); };
        s._UserOnline("u1", "", "127.0.0.1");
        // OnSend may fire off the test thread, so the test waits for it. WaitOne returns false if
        // nothing arrives within 10000 ms.
        Assert.True(done.WaitOne(10000));
        Assert.Equal("u1", sent.ToUserID);
        Assert.Equal(SisenMESS_Interface.SisenSendtoType.SendtoSingle, sent.SendToType);
        Assert.Contains("<title>欢迎</title>", Encoding.UTF8.GetString(sent.SendBytes));
    }

    [Fact]
    public void WebTabGivesUrlAndSizeOnlyWhenLoggedIn()
    {
        var w = new 布谷鸟WEB标签接口.WebTagPlugin();
        Size asked = Size.Empty;
        // This stays Size.Empty unless OnSetFormSize is raised.
        w.OnSetFormSize += (sender, size) => asked = size;
        w._UserNo = "1001";
        w._UserPassWord = "p&w";
        Assert.NotNull(w._Icon);
        w._OnSelected();
        Assert.Null(w.Url);
        Assert.Equal(Size.Empty, asked);

        w._IsLogined = true;
        w._OnSelected();
        Assert.Contains("UserNo=1001", w.Url);
        // The '&' in "p&w" must be encoded as %26, so it cannot split the query string.
        Assert.EndsWith("&UserPass=p%26w", w.Url);
        Assert.Equal(new Size(500, 600), asked);
    }

    [Fact]
    public void UserDropMenuShowsSelectedUser()
    {
        var m = new 用户下拉菜单插件演示.UserDropMenuClass();
        var dt = new DataTable();
        m._SelectedUserName = "张三";
        m._SelectedUserNo = "zhang";
        m._SelectedUserId = "7";
        m._SelectedUserData = dt;
        Assert.NotNull(m._Icon);
        m._Show();
        var form = Application.OpenForms.OfType<用户下拉菜单插件演示.Form1>().Single();
        Assert.Equal("姓名:张三    用户名:zhang    用户编号:7", form.Text);
        // Same checks that the form holds the very DataTable that was passed in.
        Assert.Same(dt, form.dt);
    }

    [Fact]
    public void MessengerPageSortsOnlineContactsFirstAndCountsThem()
    {
        var p = new MsnPlugClass();
        p._Load();
        var home = (MsnMainHome)p._ParentFrom;
        Assert.Same(p, home.MPC);
        Assert.NotNull(p._Icon);
        home.Show();
        var a = new Contact("a@example.com");
        var b = new Contact("b@example.com");
        home.AddContact("好友", a);
        home.AddContact("好友", b);
        // The status changes after both contacts are added. The group text must then end with
        // "(1/2)" (one online of two), and b must sort first with the "Online" image key.
        b.Status = PresenceStatus.Online;

        TreeNode group = ((TreeView)home.Controls[0]).Nodes["好友"];
        Assert.EndsWith("(1/2)", group.Text);
        Assert.Equal("b@example.com", group.Nodes[0].Text);
        Assert.Equal("Online", group.Nodes[0].ImageKey);
    }
}
