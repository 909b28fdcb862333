/*
 * Collects diagnostics for the AutoTrendChart product as an IBuilder, mirroring AlarmEventCenter
 * step for step apart from the "ATC" tag given to GetProductLog. All steps share one FieldData:
 * each reads its paths and dates from it, appends a localized message to LogText and raises
 * BarValue by one. CreateFolder has to run before the rest, since it sets ForderPath for the
 * collectors, the zip and the final removal.
 */
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Threading;

using DiagnosticsCollector.Model;
using DiagnosticsCollector.DataModel;
using DiagnosticsCollector.Common;

namespace DiagnosticsCollector.ViewModel
{
	public class AutoTrendChart : IBuilder
	{
		/// <summary>
		/// Same instance as MainWindowViewModel.FieldData, so LogText and BarValue changes made on
		/// the analysis thread reach the view model.
		/// </summary>
		private FieldData _fieldData;
		private WriteLogText _writeLogText = new WriteLogText();
		public AutoTrendChart(FieldData fieldData)
		{
			_fieldData = fieldData;
		}

		public void CreateFolder()
		{
			CreateTempFolder createTempFolder = new CreateTempFolder(_fieldData);
			// Later steps write into, and finally delete, whatever folder this returns.
			_fieldData.ForderPath = createTempFolder.CreateFolder(_fieldData.OutPutPath);
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("CreateTempFolderComplete"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void GetSystemInfo()
		{
			GetSystemInfo getSystemInfo = new GetSystemInfo(_fieldData);
			getSystemInfo.GetInfo(_fieldData.ForderPath);
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetSystemInformationCompleted"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void GetProductInfo()
		{
			GetProductLog getProductLog = new GetProductLog(_fieldData);
			getProductLog.GetLogMessage("ATC");
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetProductLogMessageCompleted"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void GetEventLog()
		{
			GetSystemEvent getSystemEvent = new GetSystemEvent(_fieldData);
			// StartDate and EndDate were checked before the build began: the span must be 0 to 14
			// whole days.
			getSystemEvent.GetEventLog(_fieldData.ForderPath, _fieldData.StartDate, _fieldData.EndDate);
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetSystemEventCompleted"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void GetProductConfig()
		{
			CopyConfig copyConfig = new CopyConfig(_fieldData);
			copyConfig.CopyConfigFile(_fieldData.ForderPath);
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetProductConfigCompleted"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void GetLicenseStatus()
		{
			// No check is made; the bar still moves so the step total does not change.
			_fieldData.BarValue += 1;
		}

		public void PackageZipFile()
		{
			System.Diagnostics.Process[] msinfo32 = System.Diagnostics.Process.GetProcessesByName("msinfo32");
			// Sleeps 1 ms between checks while any msinfo32 process exists; the analysis thread
			// stays here until those processes exit or CancelCmdFunc kills them.
			while (msinfo32.Length >= 1)
			{
				msinfo32 = System.Diagnostics.Process.GetProcessesByName("msinfo32");
				Thread.Sleep(1);
			}
			PackageZipFile packageZipFile = new PackageZipFile();
			packageZipFile.Tozip(_fieldData.OutPutPath, _fieldData.ForderPath);
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("FinishedPackagingZip"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void RemoveTempFolder()
		{
			RemoveTempFolder removeTempFolder = new RemoveTempFolder();
			// Removes the working folder and, unlike most steps, adds no log line.
			removeTempFolder.RemoveAllFile(_fieldData.ForderPath);
			_fieldData.BarValue += 1;
		}
	}
}
