namespace Ixvino.Common
{
    /// <summary>
    /// 標準的綜合輸出(回傳值)介面。
    /// 當作WebService的回傳值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Result<T>
    {
        /// <summary>
        /// 回傳結果的Code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 回傳結果
        /// </summary>
        public T ResultData { get; set; }
        /// <summary>
        /// 回傳結果的訊息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 呼叫WebService時可能會產生的系統執行外部例外
        /// </summary>
        public string ExceptionMessage { get; set; }
    }
}
