/*
 * Keeps message texts for zh-TW, zh-CN and en-US and turns a message id into text. The static
 * constructor creates one Language per culture, attaches a handler to each one's change event and
 * then calls Load. Each handler stores the event's context in that culture's field, so a field is
 * set only when its Language raises the event. GetMessage picks a context by culture name and
 * searches it for the id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace Ixvino.Common
{
    public static class MessageContext
    {
        private static string _currentNamespace;
        /// <summary>
        /// Each context is enumerated by GetMessage as KeyValuePair&lt;string, object&gt; items and
        /// stays null until its Language raises the change event.
        /// </summary>
        private static dynamic _languageContext_zhtw;
        private static dynamic _languageContext_zhcn;
        private static dynamic _languageContext_enus;
        private static Language _language_zhtw;
        private static Language _language_zhcn;
        private static Language _language_enus;

        static MessageContext()
        {
            _currentNamespace = "Message";
            _language_zhtw = new Language(_currentNamespace, "zh-TW");
            _language_zhcn = new Language(_currentNamespace, "zh-CN");
            _language_enus = new Language(_currentNamespace, "en-US");
            // The handlers are attached before Load so that an event raised during loading is not
            // missed.
            _language_zhtw.OnLanguageChanged += new Language.OnLanguageChangedHandler(_language_zhtw_OnLanguageChanged);
            _language_zhcn.OnLanguageChanged += new Language.OnLanguageChangedHandler(_language_zhcn_OnLanguageChanged);
            _language_enus.OnLanguageChanged += new Language.OnLanguageChangedHandler(_language_enus_OnLanguageChanged);
            _language_zhtw.Load();
            _language_zhcn.Load();
            _language_enus.Load();
        }

        private static void _language_enus_OnLanguageChanged(object sender, LanguageEventArgs e)
        {
            _languageContext_enus = e.LanguageContext;
        }

        private static void _language_zhcn_OnLanguageChanged(object sender, LanguageEventArgs e)
        {
            _languageContext_zhcn = e.LanguageContext;
        }

        private static void _language_zhtw_OnLanguageChanged(object sender, LanguageEventArgs e)
        {
            _languageContext_zhtw = e.LanguageContext;
        }

        public static string GetMessage(string messageId, string culture)
        {
            dynamic languageContext = null;
            string message = messageId;
            // An empty culture falls back to the thread's CurrentCulture, not its UI culture.
            culture = string.IsNullOrEmpty(culture) ? Thread.CurrentThread.CurrentCulture.Name : culture;
            // The culture name matches case-insensitively; any other culture such as ja-JP, or
            // zh-TW or zh-CN whose context is still null, uses the en-US context.
            if (culture.ToLower() == "zh-tw" && (_languageContext_zhtw != null))
            {
                languageContext = _languageContext_zhtw;
            }
            else if (culture.ToLower() == "zh-cn" && (_languageContext_zhcn != null))
            {
                languageContext = _languageContext_zhcn;
            }
            else
            {
                languageContext = _languageContext_enus;
            }
            // If the chosen context is null, the id itself is returned.
            if (languageContext != null)
            {
                // A linear scan compares keys case-insensitively and takes the first match, so
                // err01 finds ERR01.
                foreach (var item in languageContext)
                {
                    KeyValuePair<string, object> keyValuePair = (KeyValuePair<string, object>)item;
                    if (string.Compare(keyValuePair.Key, messageId, true) == 0)
                    {
                        message = keyValuePair.Value.ToString();
                        break;
                    }
                }
            }
            return message;
        }
    }
}
