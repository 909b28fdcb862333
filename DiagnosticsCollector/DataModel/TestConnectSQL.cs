/*
 * Checks whether a SQL Server login works by opening a connection with SQL authentication.
 * TestConnect returns true when Open succeeds and false on any exception, which it prints to the
 * console.
 */
using System;
using System.Data.SqlClient;


namespace DiagnosticsCollector.DataModel
{
    public class TestConnectSQL
    {

        private SqlConnectionStringBuilder _connectionStorageString;
        public TestConnectSQL()
        {
            _connectionStorageString = new SqlConnectionStringBuilder();
        }

       
        public bool TestConnect(string hostName, string account,string passWord)
        {
            // The builder field is reused across calls, but every property set here is overwritten
            // each time. No database is named, so the login's default database is used.
            _connectionStorageString.DataSource = hostName;
            // Open gives up after 3 seconds, so an unreachable host fails quickly.
            _connectionStorageString.ConnectTimeout = 3;
            _connectionStorageString.Password =passWord;
            _connectionStorageString.UserID = account;
            _connectionStorageString.IntegratedSecurity = false;

            using (SqlConnection myConnection = new SqlConnection())
            {
                try
                {
                    myConnection.ConnectionString = _connectionStorageString.ConnectionString;
                    myConnection.Open();
           
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(String.Format("Exception: {0}", ex.Message));
                    return false;
                }
                finally
                {
                    if (myConnection != null)
                    {
                        myConnection.Close();
                        myConnection.Dispose();
                    }
                }
            }
        }
        
    }
}
