/*
 * Static helpers that edit a WPF TreeView whose Items are TreeViewItem objects added directly.
 * They act on the current selection unless an owner is passed. ItemsControlFromItemContainer
 * returns the control that holds a container, which is either the tree itself or a parent
 * TreeViewItem. The helpers fall back to the tree when that lookup gives null.
 */
using System.Windows.Controls;

namespace Ixvino.WPFUserControl.Commons
{
    /// <summary>
    /// TreeView 項目的新增、修改、移除與展開
    /// </summary>
    public static class TreeViewMethods
    {
        /// <summary>
        /// 在選取項目的同一層加入項目;未選取時加在根層
        /// </summary>
        /// <param name="treeView">樹</param>
        /// <param name="item">加入的項目</param>
        public static void AddItemAtOwner(TreeView treeView, TreeViewItem item)
        {
            // When nothing is selected, or the selection is not a TreeViewItem, the cast yields
            // null, the lookup gives null, and the item goes to the root.
            ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(treeView.SelectedItem as TreeViewItem) ?? treeView;
            owner.Items.Add(item);
        }

        /// <summary>
        /// 在指定的項目下加入子項目
        /// </summary>
        /// <param name="treeView">樹</param>
        /// <param name="owner">上層項目</param>
        /// <param name="child">加入的子項目</param>
        public static void AddItemAtOwner(TreeView treeView, TreeViewItem owner, TreeViewItem child)
        {
            // The child is appended after the owner's existing children; the owner does not have
            // to be selected.
            owner.Items.Add(child);
        }

        /// <summary>
        /// 自上層移除選取的項目
        /// </summary>
        /// <param name="treeView">樹</param>
        public static void RemoveItem(TreeView treeView)
        {
            object selected = treeView.SelectedItem;
            if (selected != null)
            {
                ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(selected as TreeViewItem) ?? treeView;
                // Removing a TreeViewItem also removes its whole subtree, since its children live
                // in its own Items.
                owner.Items.Remove(selected);
            }
        }

        /// <summary>
        /// 修改選取項目的 Header,有給 tag 時一併修改 Tag
        /// </summary>
        /// <param name="treeView">樹</param>
        /// <param name="header">新的 Header</param>
        /// <param name="tag">新的 Tag</param>
        public static void EditItem(TreeView treeView, string header, object tag)
        {
            TreeViewItem selected = treeView.SelectedItem as TreeViewItem;
            if (selected != null)
            {
                selected.Header = header;
                // A null tag leaves the old Tag in place, so this method cannot clear a Tag.
                if (tag != null)
                {
                    selected.Tag = tag;
                }
            }
        }

        /// <summary>
        /// 展開所有層的項目
        /// </summary>
        /// <param name="items">樹或項目</param>
        public static void ExpandAll(ItemsControl items)
        {
            // Items that are not TreeViewItem, such as bound data objects, are skipped along with
            // their descendants. The recursion goes as deep as the tree.
            foreach (object item in items.Items)
            {
                TreeViewItem treeViewItem = item as TreeViewItem;
                if (treeViewItem != null)
                {
                    treeViewItem.IsExpanded = true;
                    ExpandAll(treeViewItem);
                }
            }
        }
    }
}
