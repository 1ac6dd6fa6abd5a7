/*
 * Lists the names of saved .html message files and opens the chosen one in an MForm on
 * double-click. Names are read once, when the form loads, from
 * CysabexMESS_TestClientMsg_Plugins.GetMsgFolder; if that folder is missing, the list stays empty.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace 布谷鸟插件
{
    /// <summary>
    /// 已保存消息列表，双击打开消息
    /// </summary>
    public class ListFrom : Form
    {
        ListBox listBox1 = new ListBox();

        public ListFrom()
        {
            this.Text = "消息列表";
            this.listBox1.Dock = DockStyle.Fill;
            this.listBox1.DoubleClick += new EventHandler(listBox1_DoubleClick);
            this.Controls.Add(this.listBox1);
            this.Load += new EventHandler(ListFrom_Load);
        }

        void ListFrom_Load(object sender, EventArgs e)
        {
            string folder = CysabexMESS_TestClientMsg_Plugins.GetMsgFolder;
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, "*.html"))
                this.listBox1.Items.Add(Path.GetFileName(file));
        }

        void listBox1_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on empty space leaves SelectedItem null.
            if (this.listBox1.SelectedItem == null)
                return;
            // Items hold only file names, so the full path is rebuilt from the same folder. Tag
            // keeps that path on the popup.
            string filename = CysabexMESS_TestClientMsg_Plugins.GetMsgFolder + "\\" + this.listBox1.SelectedItem;
            MForm msgForm = new MForm();
            msgForm.Tag = filename;
            msgForm.Show();
            msgForm.Show_Text(File.ReadAllText(filename, System.Text.Encoding.UTF8));
        }
    }
}
