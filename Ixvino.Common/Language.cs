/*
 * Loads one culture's string table for one namespace from an XML file and hands it to subscribers
 * of OnLanguageChanged, so handlers must be attached before Load is called. Each entry becomes a
 * member of an ExpandoObject, which callers can read as dynamic or as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Xml;

namespace Ixvino.Common
{
    /// <summary>
    /// 多國語系:讀取程式目錄下 Language\&lt;cultureID&gt;\&lt;namespace&gt;.xml 的語系表
    /// </summary>
    public class Language
    {
        /// <summary>
        /// 語系變更的處理函式
        /// </summary>
        /// <param name="sender">語系</param>
        /// <param name="e">載入的語系表</param>
        public delegate void OnLanguageChangedHandler(object sender, LanguageEventArgs e);

        /// <summary>
        /// 語系表載入後發出;找不到檔案時 LanguageContext 為 null
        /// </summary>
        public event OnLanguageChangedHandler OnLanguageChanged;

        private readonly string _namespace;
        private readonly string _cultureID;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="nameSpace">語系表名稱(命名空間)</param>
        /// <param name="cultureID">語系代號,例如 zh-TW</param>
        public Language(string nameSpace, string cultureID)
        {
            _namespace = nameSpace;
            _cultureID = cultureID;
        }

        /// <summary>
        /// 載入語系表:根元素下的每個子元素為一筆,元素名稱為鍵,內文為值
        /// </summary>
        public void Load()
        {
            // This stays null when the file is absent; the event is still raised, so subscribers
            // can tell that no table was found.
            ExpandoObject languageContext = null;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", _cultureID, _namespace + ".xml");
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, the document cannot pull in external entities or DTDs.
                document.XmlResolver = null;
                document.Load(path);
                languageContext = new ExpandoObject();
                IDictionary<string, object> entries = languageContext;
                foreach (XmlNode node in document.DocumentElement.ChildNodes)
                {
                    // Comments and text nodes are skipped, and a nested element's InnerText joins
                    // all of its descendants' text. A repeated name keeps its last value, so
                    // <Ok>OK</Ok><Ok>Yes</Ok> gives Ok = "Yes".
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        entries[node.Name] = node.InnerText;
                    }
                }
            }
            // The event is raised synchronously on the caller's thread; with no subscribers the
            // loaded table is simply dropped.
            OnLanguageChanged?.Invoke(this, new LanguageEventArgs { LanguageContext = languageContext });
        }
    }
}
