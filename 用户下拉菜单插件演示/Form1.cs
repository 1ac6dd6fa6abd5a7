/*
 * Shows the public dt table in a read-only grid. The grid is bound only in the Load handler, so dt
 * must be set before the form is first shown; assigning it later does not rebind.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace 用户下拉菜单插件演示
{
    /// <summary>
    /// 显示所选用户资料
    /// </summary>
    public class Form1 : Form
    {
        public DataTable dt;
        DataGridView dataGridView1 = new DataGridView();

        public Form1()
        {
            this.Width = 500;
            this.Height = 300;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.ReadOnly = true;
            this.Controls.Add(this.dataGridView1);
            this.Load += new EventHandler(Form1_Load);
        }

        void Form1_Load(object sender, EventArgs e)
        {
            this.dataGridView1.DataSource = dt;
        }
    }
}
