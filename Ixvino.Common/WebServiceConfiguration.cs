using System;
using System.ComponentModel;

namespace Ixvino.Common
{
    /// <summary>
    /// WebService 網址設定檔
    /// </summary>
    [Serializable]
    public class WebServiceConfiguration : Configuration
    {
        /// <summary>
        /// 安控 服務 url
        /// </summary>
        [DefaultValue("http://localhost/wsUTUA2/wsUTUA.asmx")]
        public string IxvinoSecurityServiceURL { get; set; }

        /// <summary>
        /// 人事資訊 服務 url
        /// </summary>
        [DefaultValue("http://localhost/HRMSvc/wsHRM.asmx")]
        public string HumanInfomationSystemURL { get; set; }

        /// <summary>
        /// 簡訊閘道-發訊端 服務 url
        /// </summary>
        [DefaultValue("http://localhost/MGSReceive/wsReceiver.asmx")]
        public string MGSReceiverServiceURL { get; set; }

        /// <summary>
        /// 簡訊閘道-管理端 服務 url
        /// </summary>
        [DefaultValue("http://localhost/MGSManagement/wsManagement.asmx")]
        public string MGSManagerServiceURL { get; set; }

        /// <summary>
        /// 紀錄檔 服務 url
        /// </summary>
        [DefaultValue("http://localhost/LogSvc/LogMessageWebService.asmx")]
        public string LogServiceURL { get; set; }
    }
}
