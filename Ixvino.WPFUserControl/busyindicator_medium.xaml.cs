using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// busyIndicator_Medium.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class busyIndicator_Medium : UserControl
    {
        //중간 Busyindicator 로딩 바 usercontrol
        public busyIndicator_Medium()
        {
            // Builds the medium indicator's visual tree; the class adds no behaviour of its own.
            InitializeComponent();
        }
    }
}
