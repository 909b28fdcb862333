namespace Ixvino.WPFUserControl.Commons
{
    /// <summary>
    /// 控制項共用的設定
    /// </summary>
    public static class CommonBase
    {
        /// <summary>
        /// 語系表,由呼叫端程式設定;MessageView 以它為 DataContext
        /// </summary>
        public static object LanguageContext { get; set; }
    }
}
