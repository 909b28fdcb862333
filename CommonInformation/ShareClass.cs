using IUTUAAdapterLib;
using System;
using System.IO;
using System.Collections.Generic;

namespace CommonInformation
{
    ///<summary>
    ///存放全域性變數
    ///</summary>
    public class ShareClass
    {
        #region 宣告某些使用到的常數值
        /// <summary>
        /// 預設語言代號
        /// </summary>
        public static string DefaultCultureID = "zh-TW";

        ///<summary>
        ///系統旗標:Universal Type User Authority
        ///</summary>
        public static readonly int ProductNumberUTUA = 350;

        ///<summary>
        ///系統旗標:Human Resource Managment
        ///</summary>
        public static readonly int ProductNumberHRM = 351;

        ///<summary>
        ///系統旗標:AutoTrendChart
        ///</summary>
        public static readonly int ProductNumberATC = 344;

        ///<summary>
        ///系統旗標:AlarmEventCenter
        ///</summary>
        public static readonly int ProductNumberAEC = 345;

        ///<summary>
        /// 系統旗標:MGSManagementService
        /// </summary>
        public static readonly int ProductNumberMGS = 349;
        #endregion

        #region 定義執行檔路徑參數

        ///<summary>
        ///MIS的路徑(此路徑不含檔名)
        ///</summary>
        public static string MISPath;

        ///<summary>
        ///UTUA的路徑(此路徑不含檔名)
        ///</summary>
        public static string UTUAPath;

        ///<summary>
        /// UTUAV1的路徑(此路徑不含檔名)
        /// </summary>
        public static string UTUAPathV1;

        ///<summary>
        ///產品管理的路徑(此路徑不含檔名)
        ///</summary>
        public static string ProductManagementPath;

        ///<summary>
        /// 客戶端管理的路徑(此路徑不含檔名)
        /// </summary>
        public static string CustomerManagementPath;

        ///<summary>
        /// 全廠安控系統的路徑(此路徑不含檔名)
        /// </summary>
        public static string IxvinoSecuritySystemPath;

        ///<summary>
        ///人事管理的路徑(此路徑不含檔名)
        ///</summary>
        public static string HumanInformationSystemPath;

        ///<summary>
        ///人事管理的路徑(此路徑不含檔名)
        ///</summary>
        public static string HumanInformationSystemPathV1;

        ///<summary>
        ///人事管理的路徑(此路徑不含檔名)
        ///</summary>
        public static string HumanInformationSystemPathV2;

        ///<summary>
        /// 訊息接收服務的路徑(此路徑不含檔名)
        /// </summary>
        public static string MGSReceiverServicePath;

        ///<summary>
        /// 訊息管理服務的路徑(此路徑不含檔名)
        /// </summary>
        public static string MGSManagementServicePath;

        ///<summary>
        /// 記錄伺服器的路徑(此路徑不含檔名)
        /// </summary>
        public static string LogServerPath;

        ///<summary>
        /// 記錄伺服器的路徑(此路徑不含檔名)
        /// </summary>
        public static string LogServerPathV1;

        ///<summary>
        ///警報事件中心的路徑(此路徑不含檔名)
        ///</summary>
        public static string AlarmEventCenterPath;

        ///<summary>
        /// 自動趨勢圖的路徑(此路徑不含檔名)
        /// </summary>
        public static string AutoTrendChartPath;

        ///<summary>
        /// 資料庫交換的路徑(此路徑不含檔名)
        /// </summary>
        public static string DatabaseExchangePath;

        ///<summary>
        /// 授權管理的路徑(此路徑不含檔名)
        /// </summary>
        public static string LicenseManagerPath;

        ///<summary>
        /// 專案管理系統的路徑(此路徑不含檔名)
        /// </summary>
        public static string ProjectManagerPath;

        ///<summary>
        /// 共用事務管理系統的路徑(此路徑不含檔名)
        /// </summary>
        public static string CommonManagerPath;

        ///<summary>
        /// OPCServer 服務的路徑(此路徑不含檔名)
        /// </summary>
        public static string OPCManagerPath;

        ///<summary>
        /// 發票管理系統的路徑(此路徑不含檔名)
        /// </summary>
        public static string InvoiceManagementPath;

        #endregion

        #region 定義檔案執行的路徑

        ///<summary>
        /// MIS的執行路徑
        ///</summary>
        public static string MISFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///UTUA的執行路徑
        ///</summary>
        public static string UTUAFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///產品管理的執行路徑
        ///</summary>
        public static string ProductManagementFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 客戶端管理的執行路徑
        /// </summary>
        public static string CustomerManagementFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///人事管理的執行路徑
        ///</summary>
        public static string HumanInformationSystemFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///人事管理的執行路徑
        ///</summary>
        public static string HumanInformationSystemFolderPathV1 = Directory.GetCurrentDirectory();

        ///<summary>
        /// 訊息接收服務的執行路徑
        /// </summary>
        public static string MGSReceiverServiceFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///訊息管理服務的執行路徑
        ///</summary>
        public static string MGSManagementServiceFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///記錄伺服器的執行路徑
        ///</summary>
        public static string LogServerFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        ///警報事件中心的執行路徑
        ///</summary>
        public static string AlarmEventCenterFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 自動趨勢圖的執行路徑
        /// </summary>
        public static string AutoTrendChartFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 資料庫交換的執行路徑
        /// </summary>
        public static string DatabaseExchangeFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 授權管理的執行路徑
        /// </summary>
        public static string LicenseManagerFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 專案管理系統的執行路徑
        /// </summary>
        public static string ProjectManagerFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 共用事務管理系統的執行路徑
        /// </summary>
        public static string CommonManagerFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// OPCServer服務的執行路徑
        /// </summary>
        public static string OPCManagerFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 發票管理系統的執行路徑
        /// </summary>
        public static string InvoiceManagerFolderPath = Directory.GetCurrentDirectory();

        #endregion

        #region 定義通用的變數

        ///<summary>
        /// 密碼放大鏡所需要的金鑰路徑
        /// </summary>
        public static string DESFolderPath = Directory.GetCurrentDirectory();

        ///<summary>
        /// 使用者帳號
        ///</summary>
        public static string Account;

        ///<summary>
        /// 使用者密碼
        ///</summary>
        public static string Password;

        ///<summary>
        /// 使用者Token
        ///</summary>
        public static string Token;

        ///<summary>
        /// 使用者ID
        ///</summary>
        public static int UserID;

        ///<summary>
        /// 使用者名稱
        ///</summary>
        public static string UserName;

        ///<summary>
        /// 目前選定的公司ID
        ///</summary>
        public static string currentCompanyID;

        ///<summary>
        /// 目前選定的公司名稱
        ///</summary>
        public static string currentCompanyName;

        ///<summary>
        /// 目前選定的員工編號
        ///</summary>
        public static string currentEmployeeID;

        ///<summary>
        /// 目前選定的員工名稱
        ///</summary>
        public static string currentEmployeeName;

        ///<summary>
        /// 目前選定的員工個人資訊
        ///</summary>
        public static IHRMAdapterLib.EmployeeBaseInfo currentEmployeeInfo;

        ///<summary>
        ///使用者的動作清單
        ///</summary>
        public static List<IUTUAAdapterLib.Permission> PermissionList;
        #endregion
        #region Function

        /// <summary>
        /// Returns the permission in PermissionList whose ActionId equals ActionID, or null when
        /// none matches. PermissionList must be assigned before this is called. Its count is read
        /// directly, so a null list throws NullReferenceException rather than returning null.
        /// Callers must handle a null result before reading members of the returned permission.
        /// </summary>
        public static Permission PermissionGetByActionID(int ActionID)
        {
            // This placeholder instance is returned only if a match replaces it. When nothing
            // matches, the method returns null, never this empty Permission.
            Permission pItem = new Permission();
            // The flag, not pItem, decides the outcome, because pItem is never null here. For
            // example, an empty list leaves the flag false and the method returns null.
            bool bIsFound = false;
            // The scan runs from index 0 to Count - 1 and never breaks early. For example, with
            // Count = 3 it checks indices 0, 1 and 2 every time.
            for (int i = 0; i <= PermissionList.Count - 1; i++)
            {
                // The scan does not stop on a match. If several entries share the same ActionId,
                // the one with the highest index wins. For example, matches at indices 0 and 2
                // return the entry at index 2.
                if (PermissionList[i].ActionId == ActionID)
                {
                    bIsFound = true;
                    // The list's own element is returned, not a new Permission built from it.
                    pItem = PermissionList[i];
                }
            }
            // Reaching this point with the flag false means zero entries matched, whether the list
            // was empty or simply held no such ActionId.
            if (bIsFound)
            {
                return pItem;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
