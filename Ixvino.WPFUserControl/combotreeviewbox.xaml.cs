/*
 * Combines a button and a popup holding a TreeView into a drop-down that picks one tree node.
 * Clicking the button toggles the popup. Picking a node copies it into the two-way SelectedItem
 * property, writes its header or text onto the button, closes the popup and raises
 * SelectedItemChanged. Nodes are added, edited, removed and expanded through public methods that
 * act on the inner tree's Items, most of them by handing the tree to TreeViewMethods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Ixvino.WPFUserControl.Commons;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// TreeView처럼 생성할수 있는 ComboBox
    /// </summary>
    public partial class ComboTreeviewbox : UserControl
    {
        /// <summary>
        /// Popup height limits are registered as int, with defaults of 400 and 100.
        /// </summary>
        public static readonly DependencyProperty PopupMaxHeightProperty = DependencyProperty.Register("PopupMaxHeight",
                                                     typeof(int), typeof(ComboTreeviewbox), new FrameworkPropertyMetadata(400));
        public static readonly DependencyProperty PopupMinHeightProperty = DependencyProperty.Register("PopupMinHeight",
                                                    typeof(int), typeof(ComboTreeviewbox), new FrameworkPropertyMetadata(100));

        /// <summary>
        /// The default value is the boxed integer 0, so SelectedItem reads 0, not null, until the
        /// first tree selection. BindsTwoWayByDefault lets a binding receive each selection without
        /// setting Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
                                                     typeof(object), typeof(ComboTreeviewbox), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SelectedValuePathProperty = DependencyProperty.Register("SelectedValuePath",
                                                     typeof(string), typeof(ComboTreeviewbox), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ItemSourceProperty = DependencyProperty.Register("ItemSource",
                                                     typeof(IEnumerable), typeof(ComboTreeviewbox), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Raised after every tree selection change, with the newly selected item (or null) as
        /// sender rather than this control.
        /// </summary>
        public event EventHandler SelectedItemChanged;

        public int PopupMaxHeight
        {
            get { return (int)GetValue(PopupMaxHeightProperty); }
            set { SetValue(PopupMaxHeightProperty, value); }
        }
        public int PopupMinHeight
        {
            get { return (int)GetValue(PopupMinHeightProperty); }
            set { SetValue(PopupMinHeightProperty, value); }
        }
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// SelectedValuePath를 string으로 반환
        /// </summary>
        public string SelectedValuePath
        {
            get { return (string)GetValue(SelectedValuePathProperty); }
            set { SetValue(SelectedValuePathProperty, value); }
        }
        public IEnumerable ItemSource
        {
            get { return (IEnumerable)GetValue(ItemSourceProperty); }
            // Clears nodes already added through the add methods before storing the new value.
            // Bindings and XAML set the dependency property directly and skip this CLR setter, so
            // only assignments made in code clear the tree.
            set
            {
                if (treeView.Items.Count > 0) treeView.Items.Clear();
                SetValue(ItemSourceProperty, value);
            }
        }
        public ComboTreeviewbox()
        {
            InitializeComponent();
            treeView.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(treeView_SelectedItemChanged);
        }

        /// <summary>
        /// SelectedItem is updated first, so bound targets already hold the new value when
        /// SelectedItemChanged listeners run. A null selection blanks the button and still closes
        /// the popup.
        /// </summary>
        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = treeView.SelectedItem;
            if (treeView.SelectedItem != null)
            {
                // TreeViewItem nodes show their Header text. Any other item shows its ToString(),
                // so a plain string item "Seoul" appears as Seoul.
                if (treeView.SelectedItem is TreeViewItem)
                {
                    TreeViewItem temp = treeView.SelectedItem as TreeViewItem;
                    contentButton.Content = temp.Header.ToString();
                }
                else contentButton.Content = treeView.SelectedItem.ToString();
            }
            else contentButton.Content = string.Empty;
            setPopup.IsOpen = false;

            if (SelectedItemChanged != null) SelectedItemChanged(treeView.SelectedItem, new EventArgs());
        }

        private void contentButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles rather than opens, so a second click on the button closes the popup again.
            setPopup.IsOpen = !setPopup.IsOpen;
        }

        /// <summary>
        /// 루트(Level 0) 레벨의 항목추가        
        /// </summary>        
        public void AddItem(TreeViewItem obj)
        {
            // Refresh regenerates the tree's view after the new root node is appended.
            treeView.Items.Add(obj);
            treeView.Items.Refresh();
        }
        /// <summary>
        /// 선택한 컨테이너 체계에 같은 레벨의 항목 추가
        /// </summary>
        /// <param name="insertObj">추가할 객체</param>
        public void AddItemAtSelectedItem(TreeViewItem insertObj)
        {
            TreeViewMethods.AddItemAtOwner(treeView, insertObj);
        }
        /// <summary>
        /// 선택한 항목을 제거
        /// </summary>
        public void RemoveItem()
        {
            // The button text is not touched here. It changes only if the tree raises
            // SelectedItemChanged.
            TreeViewMethods.RemoveItem(treeView);
        }
        /// <summary>
        /// 선택한 항목을 수정
        /// </summary>
        /// <param name="header">변경할 Header</param>
        /// <param name="tag">변경할 Tag</param>
        public void EditItem(string header, object tag = null)
        {
            // Runs before the header is read back, so the button shows whatever header the helper
            // left on the selected node.
            TreeViewMethods.EditItem(treeView, header, tag);
            // Nothing is edited when no TreeViewItem is selected, and the button keeps its text.
            TreeViewItem temp = treeView.SelectedItem as TreeViewItem;
            //TreeView에서 Edit한 내용을 ComboBox부분에도 반영
            if (temp != null)
                contentButton.Content = temp.Header.ToString();
        }
        /// <summary>
        /// 모든 TreeViewItem을 펼친다
        /// </summary>
        public void ExpandAll()
        {
            TreeViewMethods.ExpandAll(treeView);
        }
        /// <summary>
        /// TreeView의 모든 항목 삭제
        /// </summary>
        public void ClearItems()
        {
            // SelectedItem and the button text change only through the tree's own
            // SelectedItemChanged handler, if the tree raises it.
            treeView.Items.Clear();
        }
        /// <summary>
        /// 생성된 항목을 불러온다
        /// </summary>
        /// <returns></returns>
        public ItemCollection GetAllItems()
        {
            // Returns the tree's live ItemCollection, not a copy, so changes made through it show
            // up in the tree at once.
            return treeView.Items;
        }

        /// <summary>
        /// 특정 ownerItem에 childItem을 추가
        /// </summary>
        /// <param name="ownerItem"></param>
        /// <param name="childItem"></param>
        public void AddItemAtOwnerItem(TreeViewItem ownerItem, TreeViewItem childItem)
        {
            // Uses the three-argument helper overload, with the parent node supplied by the
            // caller.
            TreeViewMethods.AddItemAtOwner(treeView, ownerItem, childItem);
        }
    }
}
