/*
 * Shows a message with an optional system icon and Yes, No, Ok and Cancel buttons, and reports
 * which button was pressed through Result and DialogResult. The Message and ImageType setters also
 * push their values to the text block and the image, and all three setters raise PropertyChanged;
 * values set straight through the dependency properties, for example by a binding, skip those
 * steps. A window-message hook greys out the close item of the system menu when the window is
 * shown and swallows WM_CLOSE until a button handler sets allowClosing, so closing from the title
 * bar or the system menu is blocked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixvino.WPFUserControl.Commons;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// 信息視圖
    /// </summary>
    public partial class MessageView : Window, INotifyPropertyChanged
    {
        #region DependencyProperty

        /// <summary>
        /// 消息內容
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageView), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// 返回結果<seealso cref="Result"/>
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(MessageResult), typeof(MessageView), new FrameworkPropertyMetadata(MessageResult.Cancel));

        /// <summary>
        /// 圖片類型<seealso cref="MessageImage"/>
        /// </summary>
        public static readonly DependencyProperty ImageTypeProperty =
            DependencyProperty.Register("ImageType", typeof(MessageImage), typeof(MessageView), new FrameworkPropertyMetadata(MessageImage.None));

        /// <summary>
        /// 消息內容
        /// </summary>
        public string Message
        {
            get
            {
                // Returns the stored string; the registered default is empty.
                return GetValue(MessageProperty).ToString();
            }
            set
            {
                SetValue(MessageProperty, value);
                // The text block is set directly, so it follows only values set through this
                // setter.
                MessageTextBlock.Text = value;
                NotifyPropertyChanged("Message");
            }

        }
        /// <summary>
        /// 返回結果
        /// </summary>
        public MessageResult Result
        {
            get
            {
                return (MessageResult)GetValue(ResultProperty);
            }
            set
            {
                SetValue(ResultProperty, value);
                NotifyPropertyChanged("Result");
            }
        }
        /// <summary>
        /// 圖片類型
        /// </summary>
        public MessageImage ImageType
        {
            get
            {
                return (MessageImage)GetValue(ImageTypeProperty);
            }
            set
            {
                SetValue(ImageTypeProperty, value);
                // None, or any value without a matching icon, clears the image, because
                // GetSystemIcon returns null for it.
                image.Source = GetSystemIcon(value);
                NotifyPropertyChanged("ImageType");
            }
        }

        /// <summary>
        /// 取得與圖片類型相符的系統圖示;None 時不顯示
        /// </summary>
        private static ImageSource GetSystemIcon(MessageImage imageType)
        {
            Icon icon;
            // Information, Question, Warning and Error map to the Windows stock icons of the same
            // names from System.Drawing.
            switch (imageType)
            {
                case MessageImage.Information:
                    icon = SystemIcons.Information;
                    break;
                case MessageImage.Question:
                    icon = SystemIcons.Question;
                    break;
                case MessageImage.Warning:
                    icon = SystemIcons.Warning;
                    break;
                case MessageImage.Error:
                    icon = SystemIcons.Error;
                    break;
                default:
                    return null;
            }
            // Converts the icon handle into a WPF bitmap at full size; Int32Rect.Empty means no
            // cropping.
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        #endregion

        /// <summary>
        /// 初始化<seealso cref="MessageView"/>的新實例
        /// </summary>
        public MessageView()
        {
            InitializeComponent();
            // Bindings in the window's XAML that give no source resolve against
            // CommonBase.LanguageContext.
            this.DataContext = CommonBase.LanguageContext;
        }

        #region Event

        /// <summary>
        /// 點擊Yes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            // Yes and Ok set DialogResult to true, No sets it to false and Cancel sets it to null,
            // while Result records the exact button.
            Result = MessageResult.Yes;
            this.DialogResult = true;
            // Set before Close; otherwise the hook would mark the close message handled and the
            // window would stay open.
            allowClosing = true;
            this.Close();
        }
        /// <summary>
        /// 點No
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageResult.No;
            this.DialogResult = false;
            allowClosing = true;
            this.Close();
        }
        /// <summary>
        /// 點Ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageResult.Ok;
            this.DialogResult = true;
            allowClosing = true;
            this.Close();

        }
        /// <summary>
        /// 點Cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageResult.Cancel;
            this.DialogResult = null;
            allowClosing = true;
            this.Close();
        }

        #endregion

        #region DeNoFunctionXButton

        /// <summary>
        /// Standard Win32 values: SC_CLOSE is the system-menu close command, MF_GRAYED disables and
        /// greys a menu item, and WM_SHOWWINDOW and WM_CLOSE are the show and close message ids.
        /// </summary>
        const UInt32 MF_BYCOMMAND = 0x00000000;
        const UInt32 MF_GRAYED = 0x00000001;
        const UInt32 SC_CLOSE = 0xF060;
        const int WM_SHOWWINDOW = 0x00000018;
        const int WM_CLOSE = 0x0010;
        /// <summary>
        /// GetSystemMenu with bRevert false returns the window's own system menu so it can be
        /// changed; EnableMenuItem sets the state of one of its items.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, UInt32 uIDEnableItem, UInt32 uEnable);

        /// <summary>
        /// 引發<see cref="M:System.Windows.Window.SourceInitialized"></see> 事件，並掛上禁用關閉按鈕的訊息處理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook needs the Win32 window behind this WPF window, which exists from
            // SourceInitialized on; a window not hosted in an HwndSource gets no hook.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(HwndSourceHook);
            }
        }

        /// <summary>
        /// 來源掛勾
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SHOWWINDOW:
                    // Greying SC_CLOSE every time the window is shown also disables the close
                    // button in the title bar.
                    IntPtr hMenu = GetSystemMenu(hwnd, false);
                    if (hMenu != IntPtr.Zero)
                    {
                        EnableMenuItem(hMenu, SC_CLOSE, MF_GRAYED);
                    }
                    break;
                case WM_CLOSE:
                    // Marking the message handled keeps WPF from processing it, so the window
                    // stays open.
                    if (!this.allowClosing)
                    {
                        handled = true;
                    }
                    break;
                default:
                    break;
            }
            // Zero is returned for every message; whether a message goes on to further processing
            // depends only on handled.
            return IntPtr.Zero;
        }
        /// <summary>
        /// 代表允許關閉
        /// </summary>
        bool allowClosing = false;
        #endregion


        #region NotifyPropertyChanged

        /// <summary>
        /// 当属性值更改时发生
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// propertyName 獲取或設置通知與Name 的屬性名，此屬性觸發事件
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // Skipped when nothing is subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
