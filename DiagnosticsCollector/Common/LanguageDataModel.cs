/*
 * Keeps one shared Language instance for this namespace and the latest language context it
 * reports, and looks up translated strings by key. The static constructor subscribes the handler
 * before calling Load, so a context raised while loading is captured.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

using Ixvino.Common;

namespace DiagnosticsCollector.Common
{
    /// <summary>
    /// 提供多國語系切換功能
    /// </summary>
    public static class LanguageDataModel
    {
        /// <summary>
        /// 多國語系切換功能
        /// </summary>
        public static Language Language { get; private set; } = new Language(MethodBase.GetCurrentMethod().DeclaringType.Namespace, CommonInformation.ShareClass.DefaultCultureID);
        /// <summary>
        /// 語系的東西
        /// </summary>
        public static object LanguageContext { get; private set; }
        static LanguageDataModel()
        {
            Language.OnLanguageChanged += new Language.OnLanguageChangedHandler(CommonBase_OnLanguageChanged);
            Language.Load();
        }
        /// <summary>
        /// 取得語系字串
        /// </summary>
        /// <param name="languageString"></param>
        /// <returns></returns>
        public static string GetLanguageContext(string languageString)
        {
            // LanguageContext is enumerated dynamically as string/object pairs, so it must already
            // have been set by the change handler.
            foreach (KeyValuePair<string, object> kv in (dynamic)LanguageContext)
            {
                if (kv.Key == languageString)
                {
                    return kv.Value.ToString();
                }
            }


            // An unmatched key comes back unchanged, so a missing translation for "OK" displays
            // "OK".
            return languageString;
        }
        /// <summary>
        /// 找關聯
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CommonBase_OnLanguageChanged(object sender, Ixvino.Common.LanguageEventArgs e)
        {

            // A null event or context is ignored, and the previously stored context stays in use.
            if (e != null && e.LanguageContext != null)
            {
                LanguageContext = e.LanguageContext;
            }
        }
    }
}
