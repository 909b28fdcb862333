namespace Ixvino.Common
{
    /// <summary>
    /// 安控管制
    /// </summary>
    public interface IControlSecurity
    {
        /// <summary>
        /// 安控管制設定
        /// </summary>
        void SetPermission();
    }
}
