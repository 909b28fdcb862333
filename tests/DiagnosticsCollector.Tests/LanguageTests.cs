/*
 * Checks the language lookups: Language.Load reading Language/<culture>/<name>.xml under the base
 * directory and raising OnLanguageChanged, MessageContext and CommonBase.GetMessage giving message
 * text per culture with fallbacks, and LanguageDataModel giving zh-TW text. The first test writes
 * its own file and deletes it in finally, so a Load that throws still leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DiagnosticsCollector.Common;
using Ixvino.Common;
using Xunit;

namespace DiagnosticsCollector.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void LoadRaisesTheFileEntriesOrNullForAMissingFile()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", "en-US");
            string file = Path.Combine(folder, "LanguageTests.xml");
            // The comment node must not become an entry; only the child elements, as name and
            // text, do.
            File.WriteAllText(file, "<Language><!-- skipped --><Hello>Hello, world</Hello><Bye>Goodbye</Bye></Language>");
            List<LanguageEventArgs> raised = new List<LanguageEventArgs>();
            try
            {
                Language language = new Language("LanguageTests", "en-US");
                language.OnLanguageChanged += (sender, e) => raised.Add(e);
                language.Load();
                Language missing = new Language("LanguageTests", "fr-FR");
                missing.OnLanguageChanged += (sender, e) => raised.Add(e);
                // No fr-FR file exists, so this Load still raises the event, but with a null
                // LanguageContext.
                missing.Load();
            }
            finally
            {
                File.Delete(file);
            }

            Assert.Equal(2, raised.Count);
            // LanguageContext is dynamic, so it converts to the dictionary type only at run time.
            IDictionary<string, object> entries = raised[0].LanguageContext;
            Assert.Equal(new Dictionary<string, object> { ["Hello"] = "Hello, world", ["Bye"] = "Goodbye" }, entries);
            Assert.Null(raised[1].LanguageContext);
        }

        [Fact]
        public void MessageContextGivesEachCultureItsTextWithFallbacks()
        {
            Assert.Equal("檔案已儲存", MessageContext.GetMessage("FileSaved", "zh-TW"));
            // A lower-case key and a mixed-case culture still match, so both lookups ignore case.
            Assert.Equal("文件已保存", MessageContext.GetMessage("filesaved", "ZH-cn"));
            Assert.Equal("The file was saved.", MessageContext.GetMessage("FileSaved", "en-US"));
            // ja-JP has no text of its own and gets the English text; an unknown key comes back as
            // the key itself.
            Assert.Equal("The file was saved.", MessageContext.GetMessage("FileSaved", "ja-JP"));
            Assert.Equal("NoSuchMessage", MessageContext.GetMessage("NoSuchMessage", "zh-TW"));
        }

        [Fact]
        public void CommonBaseGetMessageReadsTheCodeFromTheResources()
        {
            Assert.Equal("The file was saved.", CommonBase.GetMessage(CommonBase.CurrentResourceManager, (int)MessageHelper.State.FileSaved, "en-US"));
            // The resources give the English text for zh-TW as well.
            Assert.Equal("The file was not found.", CommonBase.GetMessage(CommonBase.CurrentResourceManager, (int)MessageHelper.State.FileNotFound, "zh-TW"));
            // With no resource manager the result is the unknown-message text carrying the code,
            // CD1004 for FileSaved.
            Assert.Equal("Unknow message:CD1004", CommonBase.GetMessage(null, (int)MessageHelper.State.FileSaved, "en-US"));
        }

        [Fact]
        public void LanguageDataModelGivesTheZhTWTextOrTheKey()
        {
            Assert.Equal("SQL Server 連線成功", LanguageDataModel.GetLanguageContext("SQLConnectionSuccessful"));
            Assert.Equal("NoSuchKey", LanguageDataModel.GetLanguageContext("NoSuchKey"));
        }
    }
}
