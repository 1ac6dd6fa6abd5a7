using System.Windows.Forms;

namespace TelbeLix
{
    /// <summary>
    /// 联系人会话窗体
    /// </summary>
    public class ConversationForm : Form
    {
    }
}
