/*
 * Runs the collection steps for one product as an IBuilder, with every step working on one
 * FieldData object that MainWindowViewModel also holds. Each step builds a helper for its job,
 * then appends a localized line to LogText and adds one to BarValue. CreateFolder must come first
 * because it sets ForderPath, which the other steps read; PackageZipFile then archives that folder
 * and RemoveTempFolder deletes it.
 */
using System.Diagnostics;
using System.Threading;

using DiagnosticsCollector.Model;
using DiagnosticsCollector.DataModel;
using DiagnosticsCollector.Common;

namespace DiagnosticsCollector.ViewModel
{
	public class AlarmEventCenter : IBuilder
	{
		private FieldData _fieldData;
		private WriteLogText _writeLogText = new WriteLogText();
		public AlarmEventCenter(FieldData fieldData)
		{
			this._fieldData = fieldData;
		}
		public void CreateFolder()
		{
			CreateTempFolder createTempFolder = new CreateTempFolder(_fieldData);
			_fieldData.ForderPath = createTempFolder.CreateFolder(_fieldData.OutPutPath);
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("CreateTempFolderComplete"), _fieldData.ForderPath, _fieldData.LogText);
			// RunAnalysis resets BarValue to 0 before the build starts, so all eight steps bring
			// it to 8.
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
			// The "AEC" tag is the only thing that sets this builder apart from AutoTrendChart.
			getProductLog.GetLogMessage("AEC");
			_fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetProductLogMessageCompleted"), _fieldData.ForderPath, _fieldData.LogText);
			_fieldData.BarValue += 1;
		}

		public void GetEventLog()
		{
			GetSystemEvent getSystemEvent = new GetSystemEvent(_fieldData);
			// RunAnalysis starts a build only when EndDate minus StartDate is 0 to 14 days.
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
			// Collects nothing and only advances the bar, so the step count stays the same.
			_fieldData.BarValue += 1;
		}

		public void PackageZipFile()
		{
			Process[] msinfo32 = Process.GetProcessesByName("msinfo32");
			// Polls every millisecond until no msinfo32 process remains; cancelling kills those
			// processes, which also ends this wait.
			while (msinfo32.Length >= 1)
			{
				msinfo32 = Process.GetProcessesByName("msinfo32");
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
			// Like GetLicenseStatus, this step writes no log line.
			removeTempFolder.RemoveAllFile(_fieldData.ForderPath);
			_fieldData.BarValue += 1;
		}
	}

}
