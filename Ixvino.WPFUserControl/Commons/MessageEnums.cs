namespace Ixvino.WPFUserControl.Commons
{
    /// <summary>
    /// 訊息視窗的按鈕結果
    /// </summary>
    public enum MessageResult
    {
        /// <summary>
        /// 是
        /// </summary>
        Yes,

        /// <summary>
        /// 否
        /// </summary>
        No,

        /// <summary>
        /// 確定
        /// </summary>
        Ok,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel
    }

    /// <summary>
    /// 訊息視窗顯示的按鈕
    /// </summary>
    public enum MessageButton
    {
        /// <summary>
        /// 確定
        /// </summary>
        OK,

        /// <summary>
        /// 確定、取消
        /// </summary>
        OKCancel,

        /// <summary>
        /// 是、否
        /// </summary>
        YesNo,

        /// <summary>
        /// 是、否、取消
        /// </summary>
        YesNoCancel
    }

    /// <summary>
    /// 訊息視窗的圖示
    /// </summary>
    public enum MessageImage
    {
        /// <summary>
        /// 無圖示
        /// </summary>
        None,

        /// <summary>
        /// 資訊
        /// </summary>
        Information,

        /// <summary>
        /// 詢問
        /// </summary>
        Question,

        /// <summary>
        /// 警告
        /// </summary>
        Warning,

        /// <summary>
        /// 錯誤
        /// </summary>
        Error
    }
}
