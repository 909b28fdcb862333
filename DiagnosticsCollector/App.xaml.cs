/*
 * Fixes the formatting and UI culture of the thread that constructs the App to zh-TW, whatever the
 * system culture is.
 */
using System.Globalization;
using System.Threading;
using System.Windows;

namespace DiagnosticsCollector
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		public App()
		{
			CultureInfo culture = new CultureInfo("zh-TW");
			Thread.CurrentThread.CurrentCulture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;
		}
	}
}
