/*
 * A 300×200 popup with a read-only, vertically scrolling text box that fills the window. Its text
 * is set only through Show_Text.
 */
using System.Windows.Forms;

namespace 布谷鸟插件
{
    /// <summary>
    /// 消息弹出窗体
    /// </summary>
    public class MForm : Form
    {
        TextBox textBox1 = new TextBox();

        public MForm()
        {
            this.Text = "消息";
            this.Width = 300;
            this.Height = 200;
            this.textBox1.Multiline = true;
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = ScrollBars.Vertical;
            this.textBox1.Dock = DockStyle.Fill;
            this.Controls.Add(this.textBox1);
        }

        /// <summary>
        /// 显示消息内容
        /// </summary>
        public void Show_Text(string text)
        {
            this.textBox1.Text = text;
        }
    }
}
