// Stand-in for the page host's plug-in interface assembly (SelnoRex_Interface): the host is not
// rebuilt, only the types its tool and page plug-ins implement.
using System.Drawing;
using System.Windows.Forms;

namespace SelnoRex_Interface
{
    public delegate void OnRequestSetFormSize(object sender, Size size);

    public interface SelnoRex_Tools_Interface
    {
        string _ID { get; }
        string _Product { get; }
        string _Company { get; }
        void _Show();
        Image _Icon { get; }
        string _UserNo { get; set; }
        string _UserId { get; set; }
        string _UserPassWord { get; set; }
        bool _IsLogined { get; set; }
        string _ServerIp { get; set; }
        event OnRequestSetFormSize OnSetFormSize;
    }

    public interface SelnoRex_Page_Interface
    {
        Form _ParentFrom { get; }
        void _Load();
        void _OnSelected();
        bool _IsSelected { get; set; }
    }
}
