/*
 * Holds the collection settings and progress shared between the view and the collection steps.
 * Most properties raise PropertyChanged through NotificationObject on every set, even when the
 * value is unchanged, so bound controls refresh.
 */
using System;

using DiagnosticsCollector.Common;

namespace DiagnosticsCollector.Model
{
    public class FieldData : NotificationObject
    {
        private string _productname;
        private DateTime _startDate;
        private DateTime _endDate;
        private string _hostName;
        private string _account;
        private string _forderPath;
        private string _outPutPath;
        private string _logText;
        private int _barValue;

        /// <summary>
        /// PassWord and Productversion raise no change notification, so a bound control does not
        /// see updates to them made from code.
        /// </summary>
        public string PassWord { get; set; }
        public string ProductName
        {
            get { return _productname; }
            set
            {
                _productname = value;
                this.RaisePropertyChanged("ProductName");
            }
        }

        public string Productversion { get; set; }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                this.RaisePropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                this.RaisePropertyChanged("EndDate");
            }
        }

        public string HostName
        {
            get { return _hostName; }
            set
            {
                _hostName = value;
                this.RaisePropertyChanged("HostName");
            }
        }

        public string Account
        {
            get { return _account; }
            set
            {
                _account = value;
                this.RaisePropertyChanged("Account");
            }
        }

        /// <summary>
        /// ForderPath is the temporary folder that collected files go into; CreateFolder in
        /// MessageGatewaySystem sets it from OutPutPath.
        /// </summary>
        public string ForderPath
        {
            get { return _forderPath; }
            set
            {
                _forderPath = value;
                this.RaisePropertyChanged("ForderPath");
            }
        }

        /// <summary>
        /// OutPutPath is passed both to CreateTempFolder and, with ForderPath, to Tozip.
        /// </summary>
        public string OutPutPath
        {
            get { return _outPutPath; }
            set
            {
                _outPutPath = value;
                this.RaisePropertyChanged("OutPutPath");
            }
        }

        /// <summary>
        /// Callers replace LogText with what WriteLog returns when given a message, the folder and
        /// the current text.
        /// </summary>
        public string LogText
        {
            get { return _logText; }
            set
            {
                _logText = value;
                RaisePropertyChanged("LogText");
            }
        }

        /// <summary>
        /// BarValue is the progress count: MessageGatewaySystem adds 1 per step, so one run of
        /// Director.RunAnalysis adds 8.
        /// </summary>
        public int BarValue
        {
            get { return _barValue; }
            set
            {
                _barValue = value;
                RaisePropertyChanged("BarValue");
            }
        }

    }
}
