using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// busyIndicator_Large.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class busyIndicator_Large : UserControl
    {
        //큰 로딩 바 usercontrol
        public busyIndicator_Large()
        {
            // Builds the large indicator's visual tree; the class has no logic of its own.
            InitializeComponent();
        }
    }
}
