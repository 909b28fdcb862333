/*
 * Exports the Application and System event logs for a date window into two .evtx files under a
 * given folder. GetEventLog builds one XPath filter from the window, wraps it in a QueryList for
 * each log and hands each query to an EventLogSession export. Errors are added to the log text of
 * a private copy of the FieldData taken in the constructor, so the caller's FieldData does not
 * receive that text.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Xml;
using DiagnosticsCollector.Model;

namespace DiagnosticsCollector.Common
{
    public class GetSystemEvent
    {
        private FieldData fd;
        private WriteLogText writeLogText;

        public GetSystemEvent(FieldData source)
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

            writeLogText = new WriteLogText();
        }

        /// <summary>
        /// Writes ApplicationEvent.evtx and SystemEvent.evtx into path; endTime is used as given,
        /// without the one-day widening applied to startTime.
        /// </summary>
        public void GetEventLog(string path,DateTime startTime,DateTime endTime)
        {
            // A session created with no arguments reads the logs of the local computer.
            using (EventLogSession session = new EventLogSession())
            {
                XmlDocument exportXmlDocument=new XmlDocument();
                // Starts one day before StartDate, widening the window by a day. Example: start
                // 2014-05-10 08:00 gives 2014-05-09 08:00.
                var startTimeOneDayBefore = startTime.AddDays(-1);
         
                // SystemTime in event XML is UTC, so the local times are converted to UTC first.
                var start = startTimeOneDayBefore.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss");
                var end = endTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss");

         
                try
                {
              
                    // Levels 0 to 5 cover every standard level. &gt; and &lt; are escaped because
                    // the filter is embedded in XML parsed by LoadXml.
                    var filter =String.Format(@"*[System[(Level=0 or Level=1 or Level=2 or Level=3 or Level=4 or Level=5) and TimeCreated[@SystemTime&gt;='{0}' and @SystemTime&lt;='{1}']]]", start, end);
                    // The same filter string goes into both queries, so both files cover the same
                    // time window.
                    exportXmlDocument.LoadXml(String.Format(@"<QueryList> <Query Id=""0"" Path= ""Application""> <Select Path= ""Application"">{0}</Select> </Query> </QueryList>", filter));
                    string xmlQuery = exportXmlDocument.OuterXml;
                    // ExportLogAndMessages also saves the display messages with the events, so the
                    // file can be read on a machine without the event sources.
                    session.ExportLogAndMessages("Application",PathType.LogName, xmlQuery, String.Format(@"{0}\ApplicationEvent.evtx", path));

                    exportXmlDocument.LoadXml(String.Format(@"<QueryList> <Query Id=""0"" Path= ""System""> <Select Path= ""System"">{0}</Select> </Query> </QueryList>", filter));
                    string xmlQuery2 = exportXmlDocument.OuterXml;
                    session.ExportLogAndMessages("System", PathType.LogName, xmlQuery2, String.Format(@"{0}\SystemEvent.evtx", path));
                }
                catch (Exception e)
                {
                    // Both exports sit in one try, so an exception in the Application export skips
                    // the System export.
                    fd.LogText = writeLogText.WriteLog(e.Message.ToString(), fd.ForderPath, fd.LogText);
                }
                finally
                {
                    if (exportXmlDocument != null)
                    {
                        exportXmlDocument = null;
                    }
                }
            }
  
        }

      
    }
}
