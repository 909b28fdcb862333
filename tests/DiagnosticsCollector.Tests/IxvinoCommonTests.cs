/*
 * Exercises Ixvino.Common helpers: the save, read, list and remove cycle of
 * WebServiceConfiguration on one ID, and the CommonBase helpers that fill defaults, deep-clone,
 * compare, name a member and load a type, plus Time.TimeSpan. The first test depends on its step
 * order, since each step reads what the one before stored and the test ends by removing it.
 */
using System;
using Ixvino.Common;
using Xunit;

namespace DiagnosticsCollector.Tests
{
    public class IxvinoCommonTests
    {
        [Fact]
        public void ConfigurationSavesReadsListsAndRemoves()
        {
            WebServiceConfiguration configuration = new WebServiceConfiguration { ID = "ConfigurationTests", Description = "round trip", LogServiceURL = "http://logs/LogSvc.asmx" };

            Assert.Equal((int)MessageHelper.State.FileSaved, configuration.Save());
            WebServiceConfiguration read = (WebServiceConfiguration)configuration.Read("ConfigurationTests");
            Assert.Equal("round trip", read.Description);
            Assert.Equal("http://logs/LogSvc.asmx", read.LogServiceURL);
            // IxvinoSecurityServiceURL was never set, yet it reads back with this value, so unset
            // properties come back with a default.
            Assert.Equal("http://localhost/wsUTUA2/wsUTUA.asmx", read.IxvinoSecurityServiceURL);
            Assert.Contains(configuration.GetList<WebServiceConfiguration>(), c => c.ID == "ConfigurationTests" && c.LogServiceURL == "http://logs/LogSvc.asmx");
            Assert.Equal((int)MessageHelper.State.FileRemoved, configuration.Remove("ConfigurationTests"));
            // A second Remove of the same ID reports FileNotFound rather than succeeding again,
            // and Read then gives null.
            Assert.Equal((int)MessageHelper.State.FileNotFound, configuration.Remove("ConfigurationTests"));
            Assert.Null(configuration.Read("ConfigurationTests"));
        }

        [Fact]
        public void CommonBaseHelpersCloneCompareNameAndFind()
        {
            WebServiceConfiguration original = new WebServiceConfiguration { ID = "a", LogServiceURL = "http://logs/LogSvc.asmx" };
            // SetDefaultValueToProperty overwrites LogServiceURL even though it was already set,
            // so the clone below carries the default value.
            CommonBase.SetDefaultValueToProperty(original);
            Assert.Equal("http://localhost/LogSvc/LogMessageWebService.asmx", original.LogServiceURL);

            WebServiceConfiguration clone = CommonBase.DeepClone(original);
            Assert.NotSame(original, clone);
            Assert.True(CommonBase.IsEquals(original, clone));
            clone.ID = "b";
            Assert.False(CommonBase.IsEquals(original, clone));
            // Two nulls do not count as equal.
            Assert.False(CommonBase.IsEquals(null, null));

            Assert.Equal("ID", CommonBase.GetVariableName(() => original.ID));
            Assert.Equal(typeof(Time), CommonBase.GetDllMethodType("Ixvino.Common.Time", typeof(Time).Assembly.Location));
            Assert.Null(CommonBase.GetDllMethodType("Ixvino.Common.Time", "missing.dll"));
            // The arguments are ticks, 10,000,000 per second: 1 s and 3 s give -2 s, so the result
            // is the first minus the second.
            Assert.Equal(TimeSpan.FromSeconds(-2), Time.TimeSpan(10000000, 30000000));
        }
    }
}
