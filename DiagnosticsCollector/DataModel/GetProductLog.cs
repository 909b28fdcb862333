/*
 * Pulls diagnostic data from SQL Server into the folder at ForderPath, one XML file per query, by
 * filling a DataTable through a SqlDataAdapter and then calling WriteXml. The parameterless
 * GetLogMessage exports the server version, the LogMessage Log table and five
 * IxvinoNotificationSystem tables. The string overload exports the version and the Log table, then
 * one Configuration table from AECDB or ATC. Both overloads share one SqlConnectionStringBuilder
 * and change only its InitialCatalog between connections, so each block uses whatever catalog was
 * last set. Only SqlException is caught and logged into the private FieldData copy; any other
 * exception, such as a failed file write, leaves the method and skips every later export.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DiagnosticsCollector.Common;
using DiagnosticsCollector.Model;

namespace DiagnosticsCollector.DataModel
{
    /// <summary>
    /// Exports SQL Server version, product log tables and configuration tables as XML files into
    /// ForderPath.
    /// </summary>
    public class GetProductLog
    {
        /// <summary>
        /// Private copy of the caller's data; its LogText grows with each logged error and is never
        /// handed back.
        /// </summary>
        private FieldData fd;
        /// <summary>
        /// Lives as long as the instance, so the last InitialCatalog set by one call is still in
        /// place at the start of the next. The parameterless overload never sets a catalog for its
        /// first connection. On a reused instance, its version query would therefore run against,
        /// for example, ATC instead of the login's default database.
        /// </summary>
        private SqlConnectionStringBuilder _connectionStorageString;

        /// <summary>
        /// WriteLog gets the message, the folder and the current log text; its return value
        /// replaces fd.LogText each time.
        /// </summary>
        private WriteLogText writeLogText;

        /// <summary>
        /// Reading source's properties throws NullReferenceException when source is null.
        /// OutPutPath and BarValue are not copied.
        /// </summary>
        public GetProductLog(FieldData source)
        {
            // Works on a copy, so errors logged here stay out of the caller's LogText.
            fd = new FieldData
            {
                StartDate = source.StartDate,
                EndDate = source.EndDate,
                HostName = source.HostName,
                Account = source.Account,
                PassWord = source.PassWord,
                ForderPath = source.ForderPath,
                LogText = source.LogText,
            };

            // Starts empty; each GetLogMessage overload fills in server, credentials and catalog
            // before opening a connection.
            _connectionStorageString = new SqlConnectionStringBuilder();
            writeLogText = new WriteLogText();
        }

        /// <summary>
        /// Gets the log message and xml wirte to ForderPath
        /// </summary>
        public void GetLogMessage()
        {
            // SQL authentication only. No InitialCatalog is set for the first connection, so it
            // uses the login's default database.
            _connectionStorageString.DataSource = fd.HostName;
            _connectionStorageString.Password = fd.PassWord;
            _connectionStorageString.UserID = fd.Account;
            _connectionStorageString.IntegratedSecurity = false;

            // Each connection block has its own catch, so a failure in one database does not stop
            // the later exports.
            using (SqlConnection connLogExpress = new SqlConnection())
            {
                // Covers both Open and the export, so a login or network failure only costs
                // Version.xml and is logged.
                try
                {
                    connLogExpress.ConnectionString = _connectionStorageString.ConnectionString;
                    connLogExpress.Open();

                    // Returns one row with one column named version, which becomes a child element
                    // in the XML file.
                    const string GetVersion = "SELECT @@version as version";

                    using (SqlCommand commandGetVersion = new SqlCommand(GetVersion, connLogExpress))
                    {
                        // The table name becomes the element name of each row in the written XML.
                        using (DataTable dataTable = new DataTable("version"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
                            {
                                dataAdapter.SelectCommand = commandGetVersion;
                                // The connection is already open, so Fill leaves it open, and the
                                // using block closes it.
                                dataAdapter.Fill(dataTable);
                                // WriteXml replaces any existing file at that path. An IO failure
                                // here is not a SqlException and stops the whole method.
                                dataTable.WriteXml(string.Format("{0}\\Version.xml", fd.ForderPath));
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // Keeps going after logging, so the next block still tries its own connection.
                    fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                }
            }

            // The same builder is reused for each block; only InitialCatalog changes between
            // connections.
            _connectionStorageString.InitialCatalog = "LogMessage";

            // Dates are sent as DateTime parameters, so neither the culture nor the server's date
            // settings change them.
            DateTime queryStartTime = fd.StartDate;
            // Used only as an extra parameter on the NotifyRecord command.
            DateTime queryEndTime = fd.EndDate;

            // A new connection is needed because the catalog has just changed in the builder.
            using (SqlConnection connLogExpress = new SqlConnection())
            {
                try
                {
                    connLogExpress.ConnectionString = _connectionStorageString.ConnectionString;
                    connLogExpress.Open();

                    // Only StartDate bounds this query, as in the other exports. TOP without ORDER
                    // BY gives no set order.
                    const string CommadnTextLogExpress = @"SELECT TOP 5000 * FROM [LogMessage].[dbo].[Log] WHERE [LogMessage].[dbo].[Log].LogTime > @startdate";

                    using (SqlCommand commandProductLog = new SqlCommand(CommadnTextLogExpress, connLogExpress))
                    {
                        // AddWithValue infers SQL DateTime from the .NET type. Rows are compared
                        // with a strict >, so with a StartDate of 08:00:00 a row logged at exactly
                        // 08:00:00 is left out.
                        commandProductLog.Parameters.AddWithValue("@startdate", queryStartTime);

                        using (DataTable dataTable = new DataTable("Log"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
                            {
                                dataAdapter.SelectCommand = commandProductLog;
                                dataAdapter.Fill(dataTable);

                                // The same file name is written by the other overload, so running
                                // both into one folder keeps only the later result.
                                dataTable.WriteXml(string.Format("{0}\\LogMessage.xml", fd.ForderPath));

                            }
                        }
                    }

                }
                catch (SqlException ex)
                {
                    // Logs the failure; the IxvinoNotificationSystem block below still runs with
                    // its own connection.
                    fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                }
            }

            // A failure at any query in this block skips every later export in it.
            _connectionStorageString.InitialCatalog = "IxvinoNotificationSystem";

            // One open connection serves all five exports in this block, in the order written.
            using (SqlConnection connNotificationSystem = new SqlConnection())
            {
                try
                {
                    connNotificationSystem.ConnectionString = _connectionStorageString.ConnectionString;
                    connNotificationSystem.Open();

                    // The table name is unqualified, so it resolves in IxvinoNotificationSystem,
                    // the catalog set just above.
                    const string GetLogConfiguration = "SELECT * FROM Configuration";

                    using (SqlCommand commandGetLogConfiguration = new SqlCommand(GetLogConfiguration, connNotificationSystem))
                    {
                        using (DataTable dataTable = new DataTable("Configuration"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter
                            {
                                SelectCommand = commandGetLogConfiguration
                            })
                            {
                                dataAdapter.Fill(dataTable);
                                // Configuration.xml has no prefix, unlike the AECDB_ and ATC_
                                // files written by the other overload.
                                dataTable.WriteXml(String.Format("{0}\\Configuration.xml", fd.ForderPath));
                            }
                        }
                    }

                    // Only StartDate bounds this query; EndDate is not applied.
                    const string CommandTextGetLog = @"SELECT TOP 5000 * FROM [IxvinoNotificationSystem].[dbo].[AlarmRecord] WHERE [IxvinoNotificationSystem].[dbo].[AlarmRecord].EventStamp > @startdate";

                    using (SqlCommand commandGetLog = new SqlCommand(CommandTextGetLog, connNotificationSystem))
                    {
                        // 依開始時間查詢
                        commandGetLog.Parameters.AddWithValue("@startdate", queryStartTime);

                        using (DataTable dataTable = new DataTable("AlarmRecord"))
                        {
                            // The adapter is given the command through an object initializer; the
                            // effect is the same as setting SelectCommand afterwards.
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter { SelectCommand = commandGetLog })
                            {

                                dataAdapter.Fill(dataTable);
                                // Holds at most 5000 rows, and which rows survive the cap is up to
                                // the server, because no ORDER BY is given.
                                dataTable.WriteXml(string.Format("{0}\\AlarmRecord.xml", fd.ForderPath));
                            }
                        }
                    }

                    // Filters on CreateTime, not on EventStamp or LogTime as the other queries do.
                    const string CommadnTextNotfiyRecord = @"SELECT TOP 5000 * FROM [IxvinoNotificationSystem].[dbo].[NotifyRecord] WHERE [IxvinoNotificationSystem].[dbo].[NotifyRecord].CreateTime > @startdate";

                    using (SqlCommand commandNotifyRecord = new SqlCommand(CommadnTextNotfiyRecord, connNotificationSystem))
                    {
                        // 依開始時間查詢
                        commandNotifyRecord.Parameters.AddWithValue("@startdate", queryStartTime);
                        // The query text has no @enddate, so the end time does not filter
                        // NotifyRecord.
                        commandNotifyRecord.Parameters.AddWithValue("@enddate", queryEndTime);
                        using (DataTable dataTable = new DataTable("NotifyRecord"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter
                            {
                                SelectCommand = commandNotifyRecord
                            })
                            {
                                dataAdapter.Fill(dataTable);
                                // An unused extra parameter is sent with the command but does not
                                // change the rows returned.
                                dataTable.WriteXml(string.Format("{0}\\NotifyRecord.xml", fd.ForderPath));
                            }
                        }
                    }

                    // Full table with no row limit.
                    const string CommandTextNotifyTarget = "SELECT * FROM NotifyTarget";

                    // Like Configuration, this table name resolves through the catalog on the
                    // connection.
                    using (SqlCommand commandNotifyTarget = new SqlCommand(CommandTextNotifyTarget, connNotificationSystem))
                    {
                        using (DataTable dataTable = new DataTable("NotifyTarget"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter
                            {
                                SelectCommand = commandNotifyTarget
                            })
                            {
                                dataAdapter.Fill(dataTable);
                                // Exports every row, so the file size follows the table size.
                                dataTable.WriteXml(string.Format("{0}\\NotifyTarget.xml", fd.ForderPath));
                            }
                        }
                    }

                    // Only StartDate bounds this query too.
                    const string CommandTextSystemLog = @"SELECT TOP 5000 * FROM [IxvinoNotificationSystem].[dbo].[SystemLog] WHERE [IxvinoNotificationSystem].[dbo].[SystemLog].LogTime > @startdate";

                    // This is the last export in the block; an error in any earlier query in the
                    // block means it never runs.
                    using (SqlCommand commandSystemLog = new SqlCommand(CommandTextSystemLog, connNotificationSystem))
                    {
                        commandSystemLog.Parameters.AddWithValue("@startdate", queryStartTime);

                        using (DataTable dataTable = new DataTable("SystemLog"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter
                            {
                                SelectCommand = commandSystemLog,
                            })
                            {
                                dataAdapter.Fill(dataTable);
                                // Writes the file as the last step; the connection closes when the
                                // using block ends.
                                dataTable.WriteXml(string.Format("{0}\\SystemLog.xml", fd.ForderPath));
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // One catch for all five exports, so the log names only the first failure in
                    // the block.
                    fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                }
            }
        }

        /// <summary>
        /// Gets the log message and xml wirte to ForderPath
        /// </summary>
        /// <param name="value">"AEC" or "ATC"</param>
        public void GetLogMessage(string value)
        {
            // Unlike the parameterless overload, the catalog is set before the first connection,
            // so the version query runs in LogMessage.
            _connectionStorageString.DataSource = fd.HostName;
            _connectionStorageString.InitialCatalog = "LogMessage";
            _connectionStorageString.Password = fd.PassWord;
            _connectionStorageString.UserID = fd.Account;
            _connectionStorageString.IntegratedSecurity = false;

            // The first connection only writes Version.xml; a failure here is logged and the Log
            // export below still runs.
            using (SqlConnection connLogExpress = new SqlConnection())
            {
                try
                {
                    connLogExpress.ConnectionString = _connectionStorageString.ConnectionString;
                    connLogExpress.Open();

                    const string GetVersion = "SELECT @@version as version";

                    using (SqlCommand commandGetVersion = new SqlCommand(GetVersion, connLogExpress))
                    {
                        using (DataTable dataTable = new DataTable("version"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
                            {
                                dataAdapter.SelectCommand = commandGetVersion;
                                dataAdapter.Fill(dataTable);
                                dataTable.WriteXml(string.Format("{0}\\Version.xml", fd.ForderPath));
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                }
            }

            // Only the start time is used here; EndDate plays no part.
            DateTime queryStartTime = fd.StartDate;
            // Reuses the LogMessage catalog, since nothing has changed the builder since the first
            // block.
            using (SqlConnection connLogExpress = new SqlConnection())
            {
                try
                {
                    connLogExpress.ConnectionString = _connectionStorageString.ConnectionString;
                    connLogExpress.Open();

                    // The unqualified table name resolves in LogMessage.
                    const string CommandTextGetLog = @"SELECT TOP 5000 * FROM Log WHERE Log.LogTime > @startdate";

                    using (SqlCommand commandGetLog = new SqlCommand(CommandTextGetLog,connLogExpress))
                    {
                        // 依開始時間查詢
                        commandGetLog.Parameters.AddWithValue("@startdate", queryStartTime);
                     
                        using (DataTable dataTable = new DataTable("Log"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter{SelectCommand = commandGetLog})
                            {
                                
                                dataAdapter.Fill(dataTable);

                                // The same file name as in the other overload; the later call
                                // overwrites it.
                                dataTable.WriteXml(string.Format("{0}\\LogMessage.xml", fd.ForderPath));
                            }
                        }
                    }

                    // Writes Version.xml a second time, overwriting the file written above with
                    // the same query.
                    const string GetVersion = "SELECT @@version as version";

                    using (SqlCommand commandGetVersion = new SqlCommand(GetVersion, connLogExpress))
                    {
                        using (DataTable dataTable = new DataTable("version"))
                        {
                            using (SqlDataAdapter dataAdapter = new SqlDataAdapter())
                            {
                                dataAdapter.SelectCommand = commandGetVersion;
                                dataAdapter.Fill(dataTable);
                                dataTable.WriteXml(string.Format("{0}\\Version.xml", fd.ForderPath));
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // A failure in the Log export also skips the second version write, which
                    // shares this try.
                    fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                }
            }

            // The case strings are compared ordinally and case-sensitively.
            switch (value)
            {
                // Any other value, including null or "aec", matches no case, so only the version
                // and Log exports are written.
                case "AEC":

                         // The catalog stays AECDB after this call and carries into the next call
                         // on this instance.
                         _connectionStorageString.InitialCatalog = "AECDB";
                         using (SqlConnection connAECDB = new SqlConnection())
                         {
                             try
                             {
                                 connAECDB.ConnectionString = _connectionStorageString.ConnectionString;
                                 // Opens a third connection, this time against AECDB, for its one
                                 // Configuration query.
                                 connAECDB.Open();

                                 const string GetLogConfiguration = "SELECT * FROM Configuration";

                                 using (SqlCommand commandGetLogConfiguration = new SqlCommand(GetLogConfiguration, connAECDB))
                                 {
                                     using (DataTable dataTable = new DataTable("Configuration"))
                                     {
                                         using (SqlDataAdapter dataAdapter = new SqlDataAdapter
                                         {
                                             SelectCommand = commandGetLogConfiguration
                                         })
                                         {
                                             dataAdapter.Fill(dataTable);
                                             // Prefixed file names keep this export apart from the
                                             // Configuration.xml written by the other overload.
                                             dataTable.WriteXml(String.Format("{0}\\AECDB_Configuration.xml", fd.ForderPath));
                                         }
                                     }
                                 }
                             }
                             catch(SqlException ex)
                             {
                                 // Logged like the other blocks; the switch then breaks and the
                                 // method ends.
                                 fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                             }
                         }

                    break;

                case "ATC":
                    // Here the catalog name is the case string itself, unlike AECDB above.
                    _connectionStorageString.InitialCatalog = "ATC";

                    using (SqlConnection connATC = new SqlConnection())
                    {
                        try
                        {
                            connATC.ConnectionString = _connectionStorageString.ConnectionString;
                            connATC.Open();

                            const string GetLogConfiguration = "SELECT * FROM Configuration";

                            using (SqlCommand commandGetLogConfiguration = new SqlCommand(GetLogConfiguration, connATC))
                            {
                                using (DataTable dataTable = new DataTable("Configuration"))
                                {
                                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter
                                    {
                                        SelectCommand = commandGetLogConfiguration
                                    })
                                    {
                                        dataAdapter.Fill(dataTable);
                                        // The prefix keeps the ATC export apart from both
                                        // Configuration.xml and AECDB_Configuration.xml.
                                        dataTable.WriteXml(String.Format("{0}\\ATC_Configuration.xml", fd.ForderPath));
                                    }
                                }
                            }
                        }
                        catch (SqlException ex)
                        {
                            // Errors here come only from Open or Fill, since WriteXml failures are
                            // not SqlException.
                            fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);

                        }
                    }

                    break;
            }

        }




        /// <summary>
        /// ToShortDateString on a DateTime never returns an empty string, so this always returns
        /// the date and never DBNull.
        /// </summary>
        private object EmptyConvterToDBNull(DateTime dateTime)
        {
            object objret = new object();
            if (!String.IsNullOrEmpty(dateTime.ToShortDateString()))
            {
                // Boxing the DateTime into an object lets the result go straight into a parameter
                // value.
                objret = dateTime;
            }
            else
            {
                objret = DBNull.Value;
            }
            // A caller must unbox the result to get a DateTime back.
            return objret;
        }
    }
}
