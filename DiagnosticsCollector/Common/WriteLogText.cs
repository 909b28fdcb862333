/*
 * Writes timestamped messages to a daily log file in a given folder. Each message is also appended
 * to a running text string, which is returned. If file writing fails, the two-argument overload
 * adds the exception message to that text only.
 */
using System;


namespace DiagnosticsCollector.Common
{
    class WriteLogText
    {
        public string WriteLog(string message, string path,string logtext)
        {
            // Each calendar day gets its own file, named log_ followed by yyyyMMdd, in the folder
            // given by path.
            string logPath = string.Format(@"{0}\log_{1}.txt", path,DateTime.Now.ToString("yyyyMMdd"));
            try
            {
                // The first message of the day creates the file and later ones append to it; both
                // branches write the same line and extend logtext the same way.
                if (!System.IO.File.Exists(logPath))
                {
                    using (System.IO.StreamWriter sw = System.IO.File.CreateText(logPath))
                    {
                        sw.WriteLine(string.Format("{0}  {1}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message));
                        logtext += string.Format("{0}  {1}\n", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message);
                        sw.Flush();
                        sw.Close();
                    }
                }
                else
                {
                    using (System.IO.StreamWriter sw = System.IO.File.AppendText(logPath))
                    {
                        sw.WriteLine(string.Format("{0}  {1}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message));
                        logtext += string.Format("{0}  {1}\n", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message);
                        sw.Flush();
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                 // The overload called here touches no file, so a failing disk cannot cause
                 // repeated failures here.
                 logtext = WriteLog(ex.Message.ToString(), logtext);
            }
            return logtext;
        }
        /// <summary>
        /// Adds a timestamp and a newline to the message and appends it to logtext without writing
        /// to disk.
        /// </summary>
        public string WriteLog(string message ,string logtext)
        {
            logtext += string.Format("{0}  {1}\n", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message);
            return logtext;
        }
    }
}
