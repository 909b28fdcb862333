/*
 * Stores settings objects as XML files beside the program, one file per ID, in a folder named
 * after the object's runtime type. Save, Read and Remove build their path from GetType() and an
 * ID, so an instance only touches files of its own concrete type. GetList<T> scans the folder for
 * T instead. XmlSerializer fills in properties only after the constructor's default-value pass, so
 * properties missing from a file keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixvino.Common
{
    /// <summary>
    /// 設定檔基底:每份設定以 XML 存成程式目錄下「型別名稱」資料夾中的 &lt;ID&gt;.cfg
    /// </summary>
    [Serializable]
    public abstract class Configuration : IConfiguration
    {
        /// <summary>
        /// 建構式:先套用 [DefaultValue];XmlSerializer 不寫出等於預設值的屬性,讀回時由此補上
        /// </summary>
        protected Configuration()
        {
            CommonBase.SetDefaultValueToProperty(this);
        }

        /// <summary>
        /// 識別碼
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 設定描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 移除設定
        /// </summary>
        /// <param name="ConfigID">識別碼</param>
        /// <returns>FileRemoved,或找不到時 FileNotFound</returns>
        public int Remove(string ConfigID)
        {
            // ConfigID need not match this instance's ID; only the type picks the folder.
            string path = GetPath(GetType(), ConfigID);
            if (!File.Exists(path))
            {
                return (int)MessageHelper.State.FileNotFound;
            }
            File.Delete(path);
            return (int)MessageHelper.State.FileRemoved;
        }

        /// <summary>
        /// 儲存設定
        /// </summary>
        /// <returns>FileSaved</returns>
        public int Save()
        {
            string path = GetPath(GetType(), ID);
            // StreamWriter does not create folders, so this is needed on a type's first save; it
            // does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // This overwrites rather than appends, so saving ID "A" twice leaves one file holding
            // the later contents.
            using (StreamWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(GetType()).Serialize(writer, this);
            }
            return (int)MessageHelper.State.FileSaved;
        }

        /// <summary>
        /// 讀取指定ID的設定
        /// </summary>
        /// <param name="configID">識別碼</param>
        /// <returns>同型別的設定,找不到時為 null</returns>
        public object Read(string configID)
        {
            string path = GetPath(GetType(), configID);
            // The result is a new object; this instance's own properties are left unchanged, so
            // callers must use the return value.
            return File.Exists(path) ? Deserialize(GetType(), path) : null;
        }

        /// <summary>
        /// 取得設定檔清單
        /// </summary>
        /// <typeparam name="T">設定的型別</typeparam>
        /// <returns>所有已儲存的 T 設定</returns>
        public List<T> GetList<T>()
        {
            List<T> list = new List<T>();
            // Only the folder part of the path is kept, so the empty ID never reaches the disk.
            string folder = Path.GetDirectoryName(GetPath(typeof(T), string.Empty));
            if (Directory.Exists(folder))
            {
                foreach (string path in Directory.GetFiles(folder, "*." + CommonBase.SMCConfigExtension))
                {
                    // One file that XmlSerializer cannot read throws and aborts the whole list;
                    // the order follows Directory.GetFiles.
                    list.Add((T)Deserialize(typeof(T), path));
                }
            }
            return list;
        }

        private static string GetPath(Type type, string configID)
        {
            // Type.Name carries no namespace, so two types with the same short name share one
            // folder. For example, a type Device with ID "A" maps to
            // <BaseDirectory>\Device\A.<extension>.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, type.Name, string.Format("{0}.{1}", configID, CommonBase.SMCConfigExtension));
        }

        private static object Deserialize(Type type, string path)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
