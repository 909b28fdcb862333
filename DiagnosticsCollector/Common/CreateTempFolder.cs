/*
 * Creates a temporary folder under a given path, named Temp plus the current time, and returns its
 * path. It returns an empty string if that fails. The constructor copies the source FieldData into
 * a private instance, so failures logged through WriteLogText extend only that copy's LogText.
 */
using System;


namespace DiagnosticsCollector.Common
{
    /// <summary>
    /// 產生暫存資料夾
    /// </summary>
    class CreateTempFolder
    {
        /// <summary>
        /// 資料
        /// </summary>
        DiagnosticsCollector.Model.FieldData fd;

        /// <summary>
        /// 寫訊息
        /// </summary>
        WriteLogText writeLogText;
        /// <summary>
        /// 建構式
        /// </summary>
        public CreateTempFolder(DiagnosticsCollector.Model.FieldData source)
        {
            // A new object is built so that assigning fd.LogText later leaves the caller's source
            // object unchanged.
            fd = new Model.FieldData
                {
                    StartDate = source.StartDate,
                    EndDate = source.EndDate,
                    HostName = source.HostName,
                    Account = source.Account,
                    PassWord = source.PassWord,
                    ForderPath = source.ForderPath,
                    LogText = source.LogText
                };
            writeLogText = new WriteLogText();
        }
        /// <summary>
        /// 建立資料夾
        /// </summary>
        /// <param name="path">資料夾路徑</param>
        /// <returns>暫存資料夾位置</returns>
        public string CreateFolder(string path)
        {
            try
            {
                // The time format is yyyyMMdd_HHmmss, so two calls within the same second produce
                // the same folder name.
                string folderName = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                // If the folder already exists, creation is skipped and the same path is still
                // returned.
                if (!System.IO.Directory.Exists(string.Format(@"{0}\Temp{1}", path, folderName)))
                {
                    System.IO.Directory.CreateDirectory(string.Format(@"{0}\Temp{1}", path, folderName));
                }

                return string.Format(@"{0}\Temp{1}", path, folderName);
            }
            catch (Exception ex)
            {
                // The error is logged under fd.ForderPath, not under the path argument.
                fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                return string.Empty;
            }

        }
    }
}
