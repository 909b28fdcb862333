using System.Globalization;
using System.Windows;

using DiagnosticsCollector.ViewModel;

using CommonInformation;

namespace DiagnosticsCollector.View
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		private MainWindowViewModel _vm;
		public MainWindow()
		{
			//Get the current system culture name.
			CultureInfo currentCulture= System.Globalization.CultureInfo.CurrentUICulture;

			//Determine whether the current system culture is equal to zh-TW, zh-CN, or en-US?
			//If so, you assign the value to ShareClass.DefaultCultureID
			//If not, you assign the value "en-US" to ShareClass.DefaultCultureID.
			if (currentCulture.Name=="zh-TW" || currentCulture.Name=="zh-CN" || currentCulture.Name=="en-US")
			{
				ShareClass.DefaultCultureID=currentCulture.Name;
			}
			else
			{
				ShareClass.DefaultCultureID="en-US";
			}

			InitializeComponent();
			// The view model comes from the XAML DataContext, so it exists only after
			// InitializeComponent has run.
			if (DataContext is MainWindowViewModel)
			{
				_vm = DataContext as MainWindowViewModel;
				_vm.OnBrowseEventCompleted += _vm_OnBrowseEventCompleted;
				_vm.ConnectEventCompleted += _vm_ConnectEventCompleted;
				_vm.DateTimeComplete += _vm_DateTimeComplete;
				_vm.EnterComplete += _vm_EnterComplete;
				_vm.EnterCancel += _vm_EnterCancel;
				// The view model reads the password through this delegate because the password box
				// offers no bindable password value.
				_vm.PasswordHandler = () => PasswordBox.Password;

				//Set the default ItemSource which is displayed on product combo box.
				product.SelectedItem= "MessageGatewaySystem";
			}
		}
		private void _vm_DateTimeComplete()
		{
			// TimeSpan.Days truncates toward zero, so 3 days 23 hours shows as 3, and an end date
			// before the start gives a negative count.
			int dayslimit = _vm.FieldData.EndDate.Subtract(_vm.FieldData.StartDate).Days;
			MessageBox.Show(string.Format("{0} {1}", Common.LanguageDataModel.GetLanguageContext("DateLimited"), dayslimit), "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);

		}
		private bool _vm_EnterCancel()
		{
			var result = MessageBox.Show(Common.LanguageDataModel.GetLanguageContext("StopAndDeleteData"), "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
			if (MessageBoxResult.Yes == result)
			{
				return true;
			}
			return false;
		}

		private void _vm_EnterComplete()
		{
			MessageBox.Show(Common.LanguageDataModel.GetLanguageContext("CheckInputComplete"), "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		private void _vm_ConnectEventCompleted()
		{
			MessageBox.Show(Common.LanguageDataModel.GetLanguageContext("SQLNotSuccessfully"), "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		/// <summary>
		/// Show the Folderbrowser
		/// </summary>
		private void _vm_OnBrowseEventCompleted()
		{
			using (System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog())
			{
				// Cancelling the dialog keeps the path chosen before.
				if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					_vm.FieldData.OutPutPath = fd.SelectedPath;
				}
			}
		}

		private void source_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// CancelCmdFunc returns false only when a run is active and the user declines the
			// prompt, which keeps the window open.
			if (!_vm.CancelCmdFunc())
			{
				e.Cancel = true;
			}
		}
	}
}
