namespace Ixvino.Common
{
    /// <summary>
    /// Holds the license status enum; the values are Invalid, Valid and Demo, in that order.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 授權碼驗證狀態
        /// </summary>
        public enum LicenseStatus
        {

            /// <summary>
            /// 無效的授權碼
            /// </summary>
            Invalid,

            /// <summary>
            /// 有效的授權碼
            /// </summary>
            Valid,

            /// <summary>
            /// 試用可執行
            /// </summary>
            Demo
        }
    }
}
