/*
 * Shows contacts in a tree, with one top node per group and one child node per contact whose icon
 * follows its presence status. AddContact finds the group node by name, creates it on first use,
 * and then appends a node for the contact.
 */
using System.Windows.Forms;
using MSNPSharp;

namespace TelbeLix
{
    /// <summary>
    /// Messenger页面主窗体：联系人分组列表
    /// </summary>
    public class MsnMainHome : Form
    {
        public MsnPlugClass MPC = null;
        public delegate void MyInvokeVoid();
        TreeView treeView1 = new TreeView();
        ImageList imageList1 = new ImageList();

        public MsnMainHome()
        {
            this.Text = "Messenger";
            // The image keys are the status names, so setting ImageKey from
            // contact.Status.ToString() picks the matching picture.
            this.imageList1.Images.Add(PresenceStatus.Offline.ToString(), Labs.sad);
            this.imageList1.Images.Add(PresenceStatus.Online.ToString(), Labs.smiley);
            this.imageList1.Images.Add(PresenceStatus.Busy.ToString(), Labs.tongueout);
            this.imageList1.Images.Add(PresenceStatus.Away.ToString(), Labs.wink);
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Dock = DockStyle.Fill;
            this.Controls.Add(this.treeView1);
        }

        /// <summary>
        /// 添加联系人到分组
        /// </summary>
        public void AddContact(string group, Contact contact)
        {
            // Nodes[group] matches on the node's Name. When no node has that name, or the node
            // found is not an MsnUserItemClass, a new group node is added.
            MsnUserItemClass groupNode = this.treeView1.Nodes[group] as MsnUserItemClass;
            if (groupNode == null)
            {
                groupNode = new MsnUserItemClass(null);
                groupNode.Name = group;
                groupNode.Text = group;
                groupNode._TempName = group;
                this.treeView1.Nodes.Add(groupNode);
            }
            MsnUserItemClass item = new MsnUserItemClass(contact);
            item._MT = this;
            // Nodes.Add does not check names, so adding the same mail twice to one group gives two
            // nodes.
            item.Name = contact.Mail;
            item.Text = contact.Mail;
            item.ImageKey = contact.Status.ToString();
            item.SelectedImageKey = item.ImageKey;
            item._IsOnline = contact.Online;
            groupNode.Nodes.Add(item);
            item.ParentSort();
        }
    }
}
