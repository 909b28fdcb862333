using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// busyIndicator_small.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class busyIndicator_small : UserControl
    {
        //작은 로딩바 usercontrol
        public busyIndicator_small()
        {
            // Builds the small indicator's visual tree; the class has no logic of its own.
            InitializeComponent();
        }
    }
}
