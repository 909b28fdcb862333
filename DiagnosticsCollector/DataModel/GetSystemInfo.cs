/*
 * Has msinfo32 write a system information report to mysysinfo.nfo in the given folder, then hides
 * msinfo32's window. GetInfo starts the process without waiting for it, pauses one second, and
 * looks up the window by a localized title from LanguageDataModel. PackageZipFile in
 * MessageGatewaySystem later waits for msinfo32 to exit before zipping the folder.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using DiagnosticsCollector.Common;
using DiagnosticsCollector.Model;

namespace DiagnosticsCollector.DataModel
{
    public class GetSystemInfo
    {
        private FieldData fd;

        private WriteLogText writeLogText;

        readonly static IntPtr HWND_TOP = new IntPtr(0);

        [DllImport("user32.dll")]
        static extern int FindWindow(String className, String windowText);
        [DllImport("user32.dll")]
        static extern int ShowWindow(int hwnd, int command);

        public GetSystemInfo(FieldData source)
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
        public void GetInfo(string path)
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = "msinfo32.exe";
                    process.StartInfo.Arguments = String.Format("/nfo \"{0}\\mysysinfo.nfo\"", path);
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.EnableRaisingEvents = true;
                    process.Start();
                    process.BeginOutputReadLine();
                    // Close releases this Process object without ending msinfo32, which keeps
                    // running and writing the report.
                    process.Close();
                }

                // The pause gives msinfo32 time to open its window; if the window is not open yet,
                // FindWindow returns 0 and the window stays visible.
                Thread.Sleep(1000);

                // A null class name matches any top-level window with exactly this title.
                int pRet = FindWindow(null, LanguageDataModel.GetLanguageContext("WindowText"));
                if (pRet != 0)
                {
                    // Command 0 is SW_HIDE.
                    ShowWindow(pRet, 0);
                }

            }
            catch (Exception ex)
            {
                fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
            }
        }


    }
}
