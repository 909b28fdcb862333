/*
 * Runs a separate test database process for the test suite. The constructor writes the chosen XML
 * databases into a fresh temp folder, picks a free loopback port, and starts SqlServerStandIn.exe
 * under mono with that port, folder and login. It then waits for the process's first output line
 * before publishing HostName. Tests may create output folders inside Root, and Dispose kills the
 * process before deleting Root and everything under it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace DiagnosticsCollector.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port, in a temp folder holding
    /// the test databases, and stops it on Dispose.
    /// </summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        public const string Account = "sa";
        public const string Password = "Stand-in#1";

        /// <summary>
        /// Content for each database, keyed by the name passed to the constructor. Logged and alarm
        /// entries come in pairs whose messages mark them as before or after a start.
        /// </summary>
        static readonly Dictionary<string, string> Databases = new Dictionary<string, string>
        {
            ["LogMessage"] = "<LogMessage><Log><LogTime>2026-12-01T08:00:00</LogTime><Message>before start</Message></Log>"
                + "<Log><LogTime>2026-12-10T08:00:00</LogTime><Message>after start</Message></Log></LogMessage>",
            ["IxvinoNotificationSystem"] = "<IxvinoNotificationSystem><Configuration><Name>SmsPort</Name><Value>COM3</Value></Configuration>"
                + "<AlarmRecord><EventStamp>2026-12-01T09:00:00</EventStamp><Message>alarm before start</Message></AlarmRecord>"
                + "<AlarmRecord><EventStamp>2026-12-11T09:00:00</EventStamp><Message>alarm after start</Message></AlarmRecord>"
                + "<NotifyRecord><CreateTime>2026-12-12T10:00:00</CreateTime><Target>operator</Target></NotifyRecord>"
                + "<NotifyTarget><Name>operator</Name><Phone>0912345678</Phone></NotifyTarget>"
                + "<SystemLog><LogTime>2026-12-01T07:00:00</LogTime><Message>service stopped</Message></SystemLog>"
                + "<SystemLog><LogTime>2026-12-10T07:00:00</LogTime><Message>service started</Message></SystemLog></IxvinoNotificationSystem>",
            ["ATC"] = "<ATC><Configuration><Name>TrendInterval</Name><Value>60</Value></Configuration></ATC>",
            ["AECDB"] = "<AECDB><Configuration><Name>AlarmRetention</Name><Value>30</Value></Configuration></AECDB>",
        };

        readonly Process _process;

        public string Root { get; }

        public string HostName { get; }

        public SqlServerStandIn() : this("LogMessage", "IxvinoNotificationSystem", "ATC", "AECDB")
        {
        }

        internal SqlServerStandIn(params string[] databases)
        {
            Root = Path.Combine(Path.GetTempPath(), "dc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            foreach (string database in databases)
            {
                // A name missing from Databases throws KeyNotFoundException here, after Root has
                // already been created.
                File.WriteAllText(Path.Combine(Root, database + ".xml"), Databases[database]);
            }
            // Port 0 lets the OS assign a free port. The listener is stopped straight away so the
            // child process can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServerStandIn.exe");
            _process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\" {3} {4}", exe, port, Root, Account, Password))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Blocks until the child writes a line, so the constructor returns only after that
            // line arrives. The line's text is discarded.
            _process.StandardOutput.ReadLine();
            HostName = "127.0.0.1," + port;
        }

        /// <summary>
        /// A new empty folder in the root folder, removed with it.
        /// </summary>
        public string NewFolder()
        {
            string folder = Path.Combine(Root, "out-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public void Dispose()
        {
            _process.Kill();
            // Waiting for exit keeps the folder from being deleted while the process is still
            // running.
            _process.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}
