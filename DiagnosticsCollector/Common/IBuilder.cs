namespace DiagnosticsCollector.Common
{
    /// <summary>
    /// 工廠介面設計
    /// </summary>
    public interface IBuilder
    {
       
        /// <summary>
        /// 建立暫存資料夾
        /// </summary>
        void CreateFolder();

        /// <summary>
        /// 取得系統資訊 
        /// </summary>
        void GetSystemInfo();

        /// <summary>
        /// 取得相關程式目錄內容
        /// </summary>
        void GetProductInfo();
       
        /// <summary>
        /// 取得指定時間區段的eventlog.evtx檔
        /// </summary>
        void GetEventLog();
        
      
        /// <summary>
        /// 取得設定檔
        /// </summary>
        void GetProductConfig();

        /// <summary>
        /// 取得license狀態（getlictype）
        /// </summary>
        void GetLicenseStatus();

        /// <summary>
        /// 將檔案打包為zip
        /// </summary>
        void PackageZipFile();

        /// <summary>
        /// 移除暫存資料夾
        /// </summary>
        void RemoveTempFolder();


      
    }
}
