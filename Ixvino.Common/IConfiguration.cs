using System.Collections.Generic;
using System.Xml.Serialization;


namespace Ixvino.Common
{
    /// <summary>
    /// 設定檔
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// 識別碼
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// 設定描述
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// 移除設定
        /// </summary>
        /// <param name="ConfigID"></param>
        /// <returns></returns>
        int Remove(string ConfigID);

        /// <summary>
        /// 儲存設定。在所有服務類別都必須不可多載
        /// </summary>
        /// <returns></returns>
        int Save();

        /// <summary>
        /// 讀取指定ID的設定
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        object Read(string configID);

        /// <summary>
        /// 取得設定檔清單
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        List<T> GetList<T>();
    }
}
