/*
 * Runs each diagnostics builder (MessageGatewaySystem, AutoTrendChart, AlarmEventCenter) through
 * its collection steps against the SqlServerStandIn fixture, then inspects the password-protected
 * zip it writes. The constructor puts the tools folder first on PATH, writes a Pridator settings
 * file under the fixture's root and sets STUB_DRIVE_ROOT to that root, so the builders find their
 * files there. Each test builds a FieldData, runs the steps, checks that the temp folder is gone
 * and that one Diagnostic_ zip exists, then reads entries and the progress log. A wrong password
 * still yields a zip, holding the login error but no database exports.
 */
using System;
using System.IO;
using System.Linq;
using DiagnosticsCollector.Common;
using DiagnosticsCollector.Model;
using DiagnosticsCollector.ViewModel;
using Ionic.Zip;
using Xunit;

namespace DiagnosticsCollector.Tests
{
    /// <summary>
    /// Tests in the "SQL Server" collection run one after another and get the shared fixture
    /// through the constructor.
    /// </summary>
    [Collection("SQL Server")]
    public class RunAnalysisTests
    {
        const string ZipPassword = "ZIP_PASSWORD_PLACEHOLDER";
        readonly SqlServerStandIn _server;

        public RunAnalysisTests(SqlServerStandIn server)
        {
            _server = server;
            // xcopy.exe and msinfo32.exe come from stubs/tools; C:\ is a folder of the test's own.
            string tools = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "tools"));
            // xUnit builds a new instance for each test, so without this check PATH would gain one
            // more copy of the tools folder per test.
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(tools))
            {
                Environment.SetEnvironmentVariable("PATH", tools + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            }
            string pridator = Path.Combine(server.Root, "C", "Program Files (x86)", "Common Files", "Pridator");
            Directory.CreateDirectory(Path.Combine(pridator, "Settings"));
            File.WriteAllText(Path.Combine(pridator, "Settings", "Pridator.config"), "<configuration />");
            Environment.SetEnvironmentVariable("STUB_DRIVE_ROOT", server.Root);
        }

        /// <summary>
        /// Runs the builder's steps in the Director's order, and returns the zip's entries by name.
        /// GetEventLog is left out: it needs System.Diagnostics.Eventing.Reader, which Mono lacks.
        /// </summary>
        ZipFile Run(Func<FieldData, IBuilder> builderFor, FieldData fd)
        {
            IBuilder builder = builderFor(fd);
            builder.CreateFolder();
            builder.GetSystemInfo();
            builder.GetProductInfo();
            builder.GetProductConfig();
            builder.GetLicenseStatus();
            builder.PackageZipFile();
            builder.RemoveTempFolder();

            // RemoveTempFolder must have deleted ForderPath, and the progress value must have
            // reached 7.
            Assert.False(Directory.Exists(fd.ForderPath));
            Assert.Equal(7, fd.BarValue);
            // Assert.Single fails if the output folder holds no zip or more than one, which is why
            // each run gets its own folder.
            return ZipFile.Read(Assert.Single(Directory.GetFiles(fd.OutPutPath, "Diagnostic_*.zip")));
        }

        FieldData NewFieldData(string password)
        {
            // OutPutPath is a new folder on each call, so the single-zip check in Run sees only
            // this run's archive.
            return new FieldData
            {
                HostName = _server.HostName,
                Account = SqlServerStandIn.Account,
                PassWord = password,
                OutPutPath = _server.NewFolder(),
                StartDate = new DateTime(2026, 12, 5),
                EndDate = new DateTime(2026, 12, 14),
            };
        }

        static string Read(ZipFile zip, string name)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Entries are encrypted, so each is extracted with the zip password into memory
                // and read as UTF-8.
                zip[name].ExtractWithPassword(stream, ZipPassword);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void AssertCommonContent(ZipFile zip, FieldData fd)
        {
            Assert.Contains("Host Name: ", Read(zip, "mysysinfo.nfo"));
            Assert.Equal("<configuration />", Read(zip, "Pridator/Settings/Pridator.config"));
            Assert.Contains(zip.EntryFileNames, name => name.StartsWith("log_"));
            // Each step's text must exist rather than echo its key back, and must appear in the
            // log, showing the step ran and reported.
            foreach (string step in new[] { "CreateTempFolderComplete", "GetSystemInformationCompleted", "GetProductLogMessageCompleted", "GetProductConfigCompleted", "FinishedPackagingZip" })
            {
                string text = LanguageDataModel.GetLanguageContext(step);
                Assert.NotEqual(step, text);
                Assert.Contains(text, fd.LogText);
            }
        }

        [Fact]
        public void MessageGatewaySystemZipsTheSystemReportExportsErrorLogAndConfig()
        {
            FieldData fd = NewFieldData(SqlServerStandIn.Password);

            using (ZipFile zip = Run(f => new MessageGatewaySystem(f), fd))
            {
                AssertCommonContent(zip, fd);
                foreach (string export in new[] { "Version.xml", "LogMessage.xml", "Configuration.xml", "AlarmRecord.xml", "NotifyRecord.xml", "NotifyTarget.xml", "SystemLog.xml" })
                {
                    Assert.Contains(export, zip.EntryFileNames);
                }
                // ERRORLOG from the SqlLog folder must hold a successful login line, showing the
                // password reached the server.
                Assert.Contains("Login succeeded", Read(zip, "SqlLog/ERRORLOG"));
            }
        }

        [Fact]
        public void AutoTrendChartZipsItsExports()
        {
            FieldData fd = NewFieldData(SqlServerStandIn.Password);

            using (ZipFile zip = Run(f => new AutoTrendChart(f), fd))
            {
                AssertCommonContent(zip, fd);
                Assert.Contains("TrendInterval", Read(zip, "ATC_Configuration.xml"));
                Assert.Contains("after start", Read(zip, "LogMessage.xml"));
            }
        }

        [Fact]
        public void AlarmEventCenterZipsItsExports()
        {
            FieldData fd = NewFieldData(SqlServerStandIn.Password);

            using (ZipFile zip = Run(f => new AlarmEventCenter(f), fd))
            {
                AssertCommonContent(zip, fd);
                Assert.Contains("AlarmRetention", Read(zip, "AECDB_Configuration.xml"));
            }
        }

        [Fact]
        public void AWrongPasswordStillGivesAZipWhoseLogHoldsTheLoginError()
        {
            FieldData fd = NewFieldData("wrong");

            using (ZipFile zip = Run(f => new MessageGatewaySystem(f), fd))
            {
                Assert.Contains("Login failed for user 'sa'.", Read(zip, zip.EntryFileNames.Single(name => name.StartsWith("log_"))));
                // With the login failing, the database exports are missing, yet packaging still
                // runs and the log is zipped.
                Assert.DoesNotContain("Version.xml", zip.EntryFileNames);
            }
        }
    }
}
