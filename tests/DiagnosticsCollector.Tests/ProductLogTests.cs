/*
 * xUnit tests that run TestConnectSQL and GetProductLog against a SqlServerStandIn fixture and
 * judge them only by the files written into FieldData's folder. The collection definition makes
 * every class marked [Collection("SQL Server")] share one fixture instance, created before its
 * first test and disposed after its last. xUnit also runs the tests of one collection one after
 * another. Each test asks the fixture for a new folder so exports never mix. Export turns a
 * missing file into null, which lets a test assert that a file was not written.
 */
using System;
using System.IO;
using DiagnosticsCollector.DataModel;
using DiagnosticsCollector.Model;
using Xunit;

namespace DiagnosticsCollector.Tests
{
    [CollectionDefinition("SQL Server")]
    public class SqlServerCollection : ICollectionFixture<SqlServerStandIn>
    {
    }

    [Collection("SQL Server")]
    public class ProductLogTests
    {
        readonly SqlServerStandIn _server;

        public ProductLogTests(SqlServerStandIn server)
        {
            _server = server;
        }

        /// <summary>
        /// The date window is fixed, so assertions on "before start" and "after start" rows depend
        /// on the fixture's data lying on either side of StartDate.
        /// </summary>
        FieldData NewFieldData(SqlServerStandIn server)
        {
            return new FieldData
            {
                HostName = server.HostName,
                Account = SqlServerStandIn.Account,
                PassWord = SqlServerStandIn.Password,
                ForderPath = server.NewFolder(),
                StartDate = new DateTime(2026, 12, 5),
                EndDate = new DateTime(2026, 12, 14),
            };
        }

        static string Export(FieldData fd, string file)
        {
            string path = Path.Combine(fd.ForderPath, file);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        [Fact]
        public void TestConnectAcceptsTheLoginAndRefusesAWrongPassword()
        {
            TestConnectSQL testConnectSQL = new TestConnectSQL();

            // Both calls go to the same host and account, so the password is the only difference
            // between the accepted and the refused connection.
            Assert.True(testConnectSQL.TestConnect(_server.HostName, SqlServerStandIn.Account, SqlServerStandIn.Password));
            Assert.False(testConnectSQL.TestConnect(_server.HostName, SqlServerStandIn.Account, "wrong"));
        }

        [Fact]
        public void MessageGatewaySystemExportsEveryTable()
        {
            FieldData fd = NewFieldData(_server);

            // The overload with no product code is expected to export every table checked below;
            // the DoesNotContain checks prove the date filter dropped rows outside the window.
            new GetProductLog(fd).GetLogMessage();

            Assert.Contains("SqlServerStandIn", Export(fd, "Version.xml"));
            Assert.DoesNotContain("before start", Export(fd, "LogMessage.xml"));
            Assert.Contains("after start", Export(fd, "LogMessage.xml"));
            Assert.Contains("COM3", Export(fd, "Configuration.xml"));
            Assert.Contains("alarm after start", Export(fd, "AlarmRecord.xml"));
            Assert.DoesNotContain("alarm before start", Export(fd, "AlarmRecord.xml"));
            Assert.Contains("2026-12-12T10:00:00", Export(fd, "NotifyRecord.xml"));
            Assert.Contains("0912345678", Export(fd, "NotifyTarget.xml"));
            Assert.Contains("service started", Export(fd, "SystemLog.xml"));
            Assert.DoesNotContain("service stopped", Export(fd, "SystemLog.xml"));
        }

        [Fact]
        public void AutoTrendChartAndAlarmEventCenterExportTheirConfiguration()
        {
            FieldData atc = NewFieldData(_server);
            FieldData aec = NewFieldData(_server);

            // Each product run gets its own folder, which lets the Null check confirm that the ATC
            // run writes no AEC configuration.
            new GetProductLog(atc).GetLogMessage("ATC");
            new GetProductLog(aec).GetLogMessage("AEC");

            Assert.Contains("after start", Export(atc, "LogMessage.xml"));
            Assert.DoesNotContain("before start", Export(atc, "LogMessage.xml"));
            Assert.Contains("TrendInterval", Export(atc, "ATC_Configuration.xml"));
            Assert.Null(Export(atc, "AECDB_Configuration.xml"));
            Assert.Contains("AlarmRetention", Export(aec, "AECDB_Configuration.xml"));
        }

        [Fact]
        public void AMissingDatabaseIsLoggedAndTheOtherExportsStillRun()
        {
            // A separate fixture built with "LogMessage" replaces the shared one and is disposed
            // when the test ends; on it the IxvinoNotificationSystem database is expected to be
            // missing.
            using (SqlServerStandIn server = new SqlServerStandIn("LogMessage"))
            {
                FieldData fd = NewFieldData(server);

                new GetProductLog(fd).GetLogMessage();

                Assert.NotNull(Export(fd, "Version.xml"));
                Assert.NotNull(Export(fd, "LogMessage.xml"));
                // A null here shows that the export needing the missing database wrote nothing,
                // while the exports checked above still ran.
                Assert.Null(Export(fd, "Configuration.xml"));
                // Only the first log_*.txt is read; if none exists, indexing throws and the test
                // fails with that exception instead of an assertion.
                string log = File.ReadAllText(Directory.GetFiles(fd.ForderPath, "log_*.txt")[0]);
                Assert.Contains("Cannot open database \"IxvinoNotificationSystem\"", log);
            }
        }
    }
}
