/*
 * Defines numbered status codes for operations, files, web services, licenses, authentication and
 * database connections, grouped in blocks by thousands.
 */
namespace Ixvino.Common
{
    public static class MessageHelper
    {
        /// <summary>
        /// Members without an explicit value take the previous value plus one, so each block counts
        /// up from its start: OperationFail is 2, PermissionUndefined is 9, FileUnloaded is 1002.
        /// </summary>
        public enum State
        {
            //Common
            OperationComplete = 1,
            OperationFail,
            OperationBreak,
            OperationIgnore,
            OperationTimedout,
            InvalidArgument,
            AccessDenied,
            AccessAllowed,
            PermissionUndefined, //권한 미설정 
            //OK
            FileLoaded = 1001,
            FileUnloaded,
            FileReloaded,
            FileSaved,
            FileRemoved,
            FileChanged,
            WebServiceStarted,
            WebServiceStopped,
            WebServiceSuspended,
            WebServiceResumed,
            WebServiceRemoved,
            ValidLicense,
            TrialLicense,
            InvalidLicense,
            AuthenticationSuccess,
            WebServiceAccessAllowed,
            DBConnectionSuccess,
            //ERROR
            WebServiceAccessDenied = 2001,
            AuthenticationFailed,
            //FAIL
            UnknownXMLNode = 3001,
            UnknownXMLAttribute,
            WebServiceStartupFailed,
            WebServiceStopFailed,
            WebServiceConnectionFailed,
            DBConnectionFail,
            DirNotFound,
            FileNotFound,
            OutofMemory,
            OutofRange,
        }
    }
}
