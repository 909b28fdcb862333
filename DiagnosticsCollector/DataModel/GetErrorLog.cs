/*
 * Copies SQL Server error log files into the SqlLog subfolder of the collection folder.
 * CopyErrorLog first asks the server, through GetInstallPath, for the instance's install path. It
 * then looks in that path's Log folder on this machine and runs xcopy once for each file whose
 * path holds ERRORLOG. Connection details come from a private copy of the FieldData given to the
 * constructor, and failures go to that copy's log text instead of being thrown.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;

using DiagnosticsCollector.Common;
using DiagnosticsCollector.Model;

namespace DiagnosticsCollector.DataModel
{
    public class GetErrorLog
    {
        private FieldData fd;
        private SqlConnectionStringBuilder _connectionStorageString;

        private WriteLogText writeLogText;

        public GetErrorLog(FieldData source)
        {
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

            _connectionStorageString = new SqlConnectionStringBuilder();
            writeLogText = new WriteLogText();
        }


        /// <summary>
        /// The install path comes from the server, but Directory.Exists and GetFiles check it on
        /// the local disk, so nothing is copied unless that folder exists here.
        /// </summary>
        public void CopyErrorLog()
        {
            try
            {
                // When the install path lookup fails, GetInstallPath returns an empty string and
                // this becomes "\Log\". The platform's separator keeps the file names that
                // GetFiles returns, and the WorkingDirectory below, valid under Mono too.
                string path = String.Format(@"{0}{1}Log{1}", GetInstallPath(), System.IO.Path.DirectorySeparatorChar);
                if (System.IO.Directory.Exists(path))
                {
                    var fileList = System.IO.Directory.GetFiles(path);
                    foreach (var file in fileList)
                    {
                        // Contains is case-sensitive, so ERRORLOG, ERRORLOG.1 and the other
                        // numbered files are all taken.
                        if (file.Contains("ERRORLOG"))
                        {
                            using (Process process = new Process())
                            {
                                // Strips the folder and leaves the bare name, which xcopy resolves
                                // against WorkingDirectory. Example: C:\SQL\MSSQL\Log\ERRORLOG.1
                                // becomes ERRORLOG.1.
                                String copyFileName = file.Replace(path, "");
                                process.StartInfo.FileName = "xcopy.exe";
                                // /I makes xcopy treat the SqlLog target as a folder and create it
                                // on the first copy. The backslash before the closing quote is
                                // doubled, so the argument ends in one backslash, not in a quote.
                                process.StartInfo.Arguments = String.Format("\"{0}\" \"{1}\\SqlLog\\\\\" /E /I", copyFileName, fd.ForderPath);
                                process.StartInfo.WorkingDirectory = path;
                                process.StartInfo.UseShellExecute = false;
                                process.StartInfo.RedirectStandardInput = true;
                                process.StartInfo.RedirectStandardOutput = true;
                                process.StartInfo.RedirectStandardError = true;
                                process.StartInfo.CreateNoWindow = true;
                                process.Start();

                                // Closing input makes any xcopy prompt read end of input instead
                                // of waiting. Output is read to the end before WaitForExit, so a
                                // full pipe cannot block the child.
                                process.StandardInput.Close();
                                process.StandardOutput.ReadToEnd();
                                process.WaitForExit();
                                process.Close();
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the loop here, so files after the failing one are not copied.
                // This includes a failure in GetInstallPath that is not a SqlException.
                fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
            }
        }

        /// <summary>
        /// Connects with SQL authentication to master on HostName. It runs a batch that reads the
        /// instance name, looks up that name's registry key under Instance Names\SQL, and then
        /// reads the key's Setup\SQLPath value with xp_regread.
        /// </summary>
        private string GetInstallPath()
        {
            _connectionStorageString.DataSource = fd.HostName;
            _connectionStorageString.InitialCatalog = "master";
            _connectionStorageString.Password = fd.PassWord;
            _connectionStorageString.UserID = fd.Account;
            _connectionStorageString.IntegratedSecurity = false;

            using (SqlConnection connLogExpress = new SqlConnection())
            {
                try
                {
                    connLogExpress.ConnectionString = _connectionStorageString.ConnectionString;
                    connLogExpress.Open();

                    const string GetInstallDataPath = @"
                    DECLARE @InstanceName varchar(100),
                        @InstanceLocation varchar(100),
                        @InstancePath varchar(200)
                    SELECT @InstanceName = convert(varchar, ServerProperty('InstanceName'))
                    EXEC master..xp_regread @rootkey='HKEY_LOCAL_MACHINE',
                        @key='Software\Microsoft\Microsoft SQL Server\Instance Names\SQL',
                        @value_name=@InstanceName,
                        @value=@InstanceLocation OUTPUT
                    SELECT @InstanceLocation = 'Software\Microsoft\Microsoft SQL Server\'+@InstanceLocation+'\Setup'

                    EXEC master..xp_regread @rootkey='HKEY_LOCAL_MACHINE',
                        @key=@InstanceLocation,
                        @value_name='SQLPath',
                        @value=@InstancePath OUTPUT
                    SELECT @InstancePath";

                    using (SqlCommand commandGetInstallDataPath = new SqlCommand(GetInstallDataPath, connLogExpress))
                    {
                        // Only the first column of the first row is returned; a NULL result comes
                        // back as an empty string, since DBNull.ToString returns one.
                        SqlDataReader reader = commandGetInstallDataPath.ExecuteReader();
                        while (reader.Read())
                        {
                            return reader[0].ToString();
                        }
                    }
                }
                catch (SqlException ex)
                {
                    fd.LogText = writeLogText.WriteLog(ex.Message.ToString(), fd.ForderPath, fd.LogText);
                    return string.Empty;
                }
            }

            // Reached when the batch returns no row.
            return string.Empty;
        }

    }
}
