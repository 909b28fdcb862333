using System;

namespace Ixvino.Common
{
    /// <summary>
    /// 語系變更事件的資料
    /// </summary>
    public class LanguageEventArgs : EventArgs
    {
        /// <summary>
        /// 語系表,列舉為 KeyValuePair&lt;string, object&gt;;找不到語系檔時為 null
        /// </summary>
        public dynamic LanguageContext { get; set; }
    }
}
