using System;
using System.Diagnostics;
using DiagnosticsCollector.Model;

namespace DiagnosticsCollector.Common
{
    /// <summary>
    /// Copies the shared Pridator folder under Program Files (x86) into ForderPath\Pridator.
    /// </summary>
    public  class CopyConfig
    {
        private FieldData fd;
        private WriteLogText writeLogText;

        public CopyConfig(FieldData source)
        {
            fd = new FieldData
            {
                StartDate = source.StartDate,
                EndDate = source.EndDate,
                HostName = source.HostName,
                Account = source.Account,
                PassWord = source.PassWord,
                ForderPath = source.ForderPath,
                LogText = source.LogText,
            };

            writeLogText = new WriteLogText();
        }
        public bool CopyConfigFile(string path)
        {
            try
            {
                // The path is fixed to the x86 folder, so on a machine without it nothing is
                // copied.
                Process process = new Process { StartInfo = { FileName = "xcopy.exe", Arguments = String.Format("\"C:\\Program Files (x86)\\Common Files\\Pridator\" \"{0}\\Pridator\" /E /I", path), UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true } };

                process.Start();
                process.StandardInput.Close();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // xcopy exits with 0 only when it has copied the files.
                bool copied = process.ExitCode == 0;
                process.Close();
                return copied;

            }
            catch (Exception ex)
            {
                fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                return false;
            }
        }
    }
}
