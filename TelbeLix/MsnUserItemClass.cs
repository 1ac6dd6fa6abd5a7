/*
 * Keeps a contact tree node in step with an MSNPSharp Contact and keeps its group's children in
 * order. The constructor hooks one handler to the contact's online, offline and status events. On
 * the UI thread, that handler sets the node's icon and online flag, then calls ParentSort on the
 * group node above it. ParentSort regroups the group's children: online first, then offline, each
 * by text in ascending order. It then relabels the group with its online and total counts.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using MSNPSharp;
namespace TelbeLix
{
    /// <summary>
    /// Msn用户类
    /// </summary>
    public class MsnUserItemClass : TreeNode
    {
        /// <summary>
        /// Control used to marshal contact events onto the tree's thread; it must be assigned
        /// before any contact event fires, since the handler calls Invoke on it.
        /// </summary>
        public MsnMainHome _MT = null;
        public Contact _Contact = null;
        public ConversationForm _MsgForm = null;
        /// <summary>
        /// Copied from Contact.Online by the handler; ParentSort reads it on each sibling to choose
        /// its block.
        /// </summary>
        public bool _IsOnline = false;//用于判断是否在线
        /// <summary>
        /// Only meaningful on a group node, where ParentSort recounts it and uses it with _TempName
        /// to build the label.
        /// </summary>
        public int _OnlineUserCount = 0;//用户数量
        public string _TempName = "";
        /// <summary>
        /// 初始化Msn类
        /// </summary>
        /// <param name="contact"></param>
        public MsnUserItemClass(Contact contact)
        {
            _Contact = contact;
            // With a null contact the node subscribes to nothing and never updates itself.
            if (_Contact == null)
            {
                return;
            }
            // Online, offline and status changes all go to one handler, since each needs the same
            // icon refresh and re-sort.
            _Contact.ContactOnline += new EventHandler<StatusChangedEventArgs>(_Contact_ContactOnline);
            _Contact.ContactOffline += new EventHandler<StatusChangedEventArgs>(_Contact_ContactOnline);
            _Contact.StatusChanged += new EventHandler<StatusChangedEventArgs>(_Contact_ContactOnline);
        }
        //用户在线状态
        void _Contact_ContactOnline(object sender, StatusChangedEventArgs e)
        {
            try
            {
                // Contact events can arrive off the UI thread, so the icon change and the re-sort
                // are marshalled through _MT.Invoke onto the thread that owns the tree.
                _MT.Invoke(new MsnMainHome.MyInvokeVoid(delegate
                {
                    // The status name is the image key, so the tree's ImageList needs an image
                    // under each status string.
                    this.ImageKey = _Contact.Status.ToString();
                    this.SelectedImageKey = this.ImageKey;
                    _IsOnline = _Contact.Online;//判断是否在线
                    // Sorting comes after _IsOnline is set, so this node is counted and placed by
                    // its new state.
                    ParentSort();
                }));
            }
            catch (System.Exception Msg)
            {
                MsnLogClass.LogFileWrite("用户状态变化:" + Msg.ToString());
            }
        }
        /// <summary>
        /// 对父控件进行排序
        /// </summary>
        public void ParentSort()
        {
            try
            {
                // Only children of a group node built from this class are sorted; a node with any
                // other parent returns at once.
                MsnUserItemClass MsnNode = this.Parent as MsnUserItemClass;
                if (MsnNode == null)
                {
                    return;
                }
                MsnNode._OnlineUserCount = 0;//初始化用户负载
                DataTable dtOnline = new DataTable();
                dtOnline.Columns.Add("mail");
                dtOnline.Columns.Add("name");
                DataTable dtOffline = dtOnline.Clone();
                // Children of another node type are skipped and never moved, so they stay ahead of
                // the moved nodes.
                foreach (object Node in MsnNode.Nodes)
                {
                    TreeNode tempNode = (TreeNode)Node;
                    MsnUserItemClass tempMUIC = tempNode as MsnUserItemClass;
                    if (tempMUIC == null)
                    {
                        continue;
                    }
                    if (tempMUIC._IsOnline)//判断是否联机
                    {
                        MsnNode._OnlineUserCount++;//在线用户负载;
                        DataRow dr = dtOnline.NewRow();
                        dr["mail"] = tempMUIC.Text;
                        dr["name"] = tempMUIC.Name;
                        dtOnline.Rows.Add(dr);//添加在线用户
                    }
                    else
                    {
                        DataRow dr = dtOffline.NewRow();
                        dr["mail"] = tempMUIC.Text;
                        dr["name"] = tempMUIC.Name;
                        dtOffline.Rows.Add(dr);//添加离线用户
                    }
                }
                // The "mail" column holds each node's Text, so both blocks are ordered by
                // displayed text.
                dtOnline.DefaultView.Sort = "mail";//升序加载
                dtOffline.DefaultView.Sort = "mail";//升序加载操作

                //在线用户排序
                for (int x = 0; x < dtOnline.DefaultView.Count; x++)
                {
                    // Lookup is by the node's Name key, and a key with no match is skipped.
                    TreeNode tempNode = MsnNode.Nodes[dtOnline.DefaultView[x]["name"].ToString()];
                    if (tempNode == null)
                    {
                        continue;
                    }
                    // Removing and re-adding appends the node at the end, so moving nodes in
                    // sorted order leaves the online block first and the offline block after it.
                    tempNode.Remove();
                    MsnNode.Nodes.Add(tempNode);
                }
                //离线用户排序
                for (int x = 0; x < dtOffline.DefaultView.Count; x++)
                {
                    TreeNode tempNode = MsnNode.Nodes[dtOffline.DefaultView[x]["name"].ToString()];
                    if (tempNode == null)
                    {
                        continue;
                    }
                    tempNode.Remove();
                    MsnNode.Nodes.Add(tempNode);
                }
                dtOnline.Dispose();
                dtOffline.Dispose();
                // For example, with _TempName "Friends", two online children and three children in
                // all, the label becomes "Friends(2/3)".
                MsnNode.Text = MsnNode._TempName + "(" + MsnNode._OnlineUserCount.ToString() + "/" + MsnNode.Nodes.Count.ToString() + ")";
            }
            catch (System.Exception Msg)
            {
                MsnLogClass.LogFileWrite("分组排序:" + Msg.ToString());
            }
        }
    }
}
