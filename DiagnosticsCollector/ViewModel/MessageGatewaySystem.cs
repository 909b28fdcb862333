/*
 * Implements the IBuilder steps that Director runs. Most steps call helper classes, then log a
 * completion message and add 1 to BarValue. The FieldData given to the constructor is kept by
 * reference, so later steps and bound controls see the ForderPath and LogText set here.
 * GetSystemInfo, GetErrorLog, GetSystemEvent and CopyConfig copy it, so their error text does not
 * come back here.
 */
using System.Diagnostics;
using System.Threading;
using DiagnosticsCollector.Common;
using DiagnosticsCollector.DataModel;
using DiagnosticsCollector.Model;

namespace DiagnosticsCollector.ViewModel
{
    public  class MessageGatewaySystem:IBuilder
    {
        private FieldData _fieldData;
        private WriteLogText _writeLogText = new WriteLogText();

        public MessageGatewaySystem(FieldData fieldData)
        {
            _fieldData = fieldData;
        }

        public void CreateFolder()
        {
            CreateTempFolder createTempFolder = new CreateTempFolder(_fieldData);
            // Every later step writes into the folder path stored here, so this step must run
            // first.
            _fieldData.ForderPath = createTempFolder.CreateFolder(_fieldData.OutPutPath);
            _fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("CreateTempFolderComplete"), _fieldData.ForderPath, _fieldData.LogText);
            _fieldData.BarValue += 1;
            
        }

        public void GetSystemInfo()
        {
            GetSystemInfo getSystemInfo=new GetSystemInfo(_fieldData);
            getSystemInfo.GetInfo(_fieldData.ForderPath);
            _fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetSystemInformationCompleted"), _fieldData.ForderPath, _fieldData.LogText);
            _fieldData.BarValue += 1;
        }

        public void GetProductInfo()
        {
            GetProductLog getProductLog=new GetProductLog(_fieldData);
            getProductLog.GetLogMessage();
            // Product logs and SQL Server error logs are gathered in one step, which counts once
            // toward BarValue.
            GetErrorLog getErrorLog=new GetErrorLog(_fieldData);
            getErrorLog.CopyErrorLog();
            _fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetProductLogMessageCompleted"), _fieldData.ForderPath, _fieldData.LogText);
            _fieldData.BarValue += 1;
        }

        public void GetEventLog()
        {
            GetSystemEvent getSystemEvent=new GetSystemEvent(_fieldData);
            getSystemEvent.GetEventLog(_fieldData.ForderPath, _fieldData.StartDate, _fieldData.EndDate);
            _fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetSystemEventCompleted"), _fieldData.ForderPath, _fieldData.LogText);
            _fieldData.BarValue += 1;
        }

        public void GetProductConfig()
        {
            CopyConfig copyConfig=new CopyConfig(_fieldData);
            // The returned bool is not checked; the completion message is logged either way.
            copyConfig.CopyConfigFile(_fieldData.ForderPath);
            _fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("GetProductConfigCompleted"), _fieldData.ForderPath, _fieldData.LogText);
            _fieldData.BarValue += 1;
        }

        public void GetLicenseStatus()
        {
            // Only advances the progress count; no license data is gathered.
            _fieldData.BarValue += 1;
        }

        public void PackageZipFile()
        {
            // Polls every millisecond until no process named msinfo32 is running, so the report
            // that GetSystemInfo started is finished before the folder is zipped.
            Process[] msinfo32 = Process.GetProcessesByName("msinfo32");
            while (msinfo32.Length >= 1)
            {
                msinfo32 = Process.GetProcessesByName("msinfo32");
                Thread.Sleep(1);
            }
            Common.PackageZipFile packageZipFile=new PackageZipFile();
            packageZipFile.Tozip(_fieldData.OutPutPath,_fieldData.ForderPath);
            _fieldData.LogText = _writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("FinishedPackagingZip"), _fieldData.ForderPath, _fieldData.LogText);
            _fieldData.BarValue += 1;
        }

        public void RemoveTempFolder()
        {
            RemoveTempFolder removeTempFolder=new RemoveTempFolder();
            // Runs after the zip is built and writes no log entry.
            removeTempFolder.RemoveAllFile(_fieldData.ForderPath);
            _fieldData.BarValue += 1;
        }

    }
}
