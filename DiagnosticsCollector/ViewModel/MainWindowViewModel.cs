using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;

using Microsoft.Win32;

using DiagnosticsCollector.Model;
using DiagnosticsCollector.DataModel;
using DiagnosticsCollector.Commands;
using DiagnosticsCollector.Common;

namespace DiagnosticsCollector.ViewModel
{
	public class MainWindowViewModel : NotificationObject
	{
		#region Delegate Declaration.
		/// <summary>
		/// A EnterCompleteEventHandler delegate is used to prompt message which the input parameter was not completion.
		/// </summary>
		public delegate void EnterCompleteEventHandler();

		/// <summary>
		/// A OnBrowseEventHandler delegate is used to show FolderBrowser
		/// </summary>
		public delegate void OnBrowseEventHandler();

		/// <summary>
		/// A ConnectEventHandler delegate is used to show prompt message which SQL Connect is successful or failed.
		/// </summary>
		public delegate void ConnectEventHandler();

		/// <summary>
		/// A CancelButtonEventHandler delegat is used to canceles the job.
		/// </summary>
		public delegate bool CancelButtonEventHandler();

		/// <summary>
		/// A OverDateEventHandler delegate is used to prompt message which The days exceed the limit.
		/// </summary>
		public delegate void OverDateEventHandler();
		#endregion

		#region Event Declaration.
		/// <summary>
		/// A event bind on delegate OnBrowseEventHandler.
		/// </summary>
		public event OnBrowseEventHandler OnBrowseEventCompleted;

		/// <summary>
		/// A event bind on delegate ConnectEventHandler.
		/// </summary>
		public event ConnectEventHandler ConnectEventCompleted;

		/// <summary>
		/// A event bind on delegate EnterCompleteEventHandler.
		/// </summary>
		public event EnterCompleteEventHandler EnterComplete;

		/// <summary>
		/// A event bind on delegate CancelButtonEventHandler.
		/// </summary>
		public event CancelButtonEventHandler EnterCancel;

		/// <summary>
		/// A event bind on delegate OverDateEventHandler.
		/// </summary>
		public event OverDateEventHandler DateTimeComplete;
		#endregion

		#region Property Declaration.
		/// <summary>
		/// Get password from PasswordBox in MainWindow
		/// </summary>
		public Func<string> PasswordHandler { get; set; }

		/// <summary>
		/// Data model.
		/// </summary>
		private FieldData _fieldData;
		public FieldData FieldData
		{
			get { return _fieldData; }
			set { _fieldData = value; RaisePropertyChanged("FieldData"); }
		}

		/// <summary>
		/// Product List.
		/// </summary>
		private ObservableCollection<string> _products;
		public ObservableCollection<string> Products
		{
			get { return _products; }
			set { _products = value; RaisePropertyChanged("Products"); }
		}
		/// <summary>
		/// Indicates the primary BusyIndicatorStatus status.
		/// </summary>
		private Visibility _visiblityStatus = Visibility.Hidden;
		public Visibility VisiblityStatus
		{
			get { return _visiblityStatus; }
			set { _visiblityStatus = value; RaisePropertyChanged("VisiblityStatus"); }
		}

		/// <summary>
		/// Indicates the second BusyIndicatorStatus status.
		/// </summary>
		private Visibility _busySmallStatus = Visibility.Hidden;
		public Visibility BusySmallStatus
		{
			get { return _busySmallStatus; }
			set { _busySmallStatus = value; RaisePropertyChanged("BusySmallStatus"); }
		}

		/// <summary>
		/// Enable RunAnalysis button of MainWindow.
		/// </summary>
		private bool _runAnalysisIsEnable = true;
		public bool RunAnalysisIsEnable
		{
			get { return _runAnalysisIsEnable; }
			set { _runAnalysisIsEnable = value; RaisePropertyChanged("RunAnalysisIsEnable"); }
		}
		/// <summary>
		/// Enable Test Connect button of MainWindow.
		/// </summary>
		private bool _testEnabledConnect = true;
		public bool TestEnabledConnect
		{
			get { return _testEnabledConnect; }
			set { _testEnabledConnect = value; RaisePropertyChanged("TestEnabledConnect"); }
		}
		#endregion

		#region Methods.
		internal async void RunAnalysis()
		{
			// Cleared first so the wait below sees only the result of this run's connection test.
			_connectStatus = false;
			//Check any input field is empty.
			if (string.IsNullOrEmpty(FieldData.HostName) || string.IsNullOrEmpty(FieldData.Account) || string.IsNullOrEmpty(PasswordHandler.Invoke()))
			{
				//Prompt message.
				ConnectEventCompleted?.Invoke();
			}
			else
			{
				//Test connection SQL Server.
				TestEnabledConnect = false;
				BusySmallStatus = Visibility.Visible;
				// TestConnectFunc starts a background thread and returns it; the UI thread awaits its
				// end, however long the connection takes, before it reads _connectStatus.
				Thread testConnectThread = TestConnectFunc();
				await Task.Run(() => testConnectThread.Join());
				TestEnabledConnect = true;
				BusySmallStatus = Visibility.Hidden;

				if (_connectStatus)
				{
					//Check the days, if the days exceed 14 days, it will prompt message.
					if (FieldData.EndDate.Subtract(FieldData.StartDate).Days <= 14)
					{
						//If the end date is before the start date, it will prompt message.
						if (FieldData.EndDate.Subtract(FieldData.StartDate).Days >= 0)
						{
							// HostName, Account and password were checked above, but they are
							// checked again here together with the product name and output path.
							if (string.IsNullOrEmpty(FieldData.ProductName) || string.IsNullOrEmpty(FieldData.HostName) || string.IsNullOrEmpty(FieldData.Account) || string.IsNullOrEmpty(PasswordHandler.Invoke()) || string.IsNullOrEmpty(_fieldData.OutPutPath))
							{
								//Prompt message.
								EnterComplete?.Invoke();
							}
							else
							{
								Director director = new Director();
								// Captures the password on the UI thread before the worker thread
								// starts.
								FieldData.PassWord = PasswordHandler.Invoke();
								// A product name outside these three cases leaves the director
								// without a builder.
								switch (FieldData.ProductName)
								{
									case "MessageGatewaySystem":
										IBuilder messageGatewaySystem = new MessageGatewaySystem(FieldData);
										director.SetBulider(messageGatewaySystem);
										break;
									case "AutoTrendChart":
										IBuilder autoTrendChart = new AutoTrendChart(FieldData);
										director.SetBulider(autoTrendChart);
										break;
									case "AlarmEventCenter":
										IBuilder alarmEventCenter = new AlarmEventCenter(FieldData);
										director.SetBulider(alarmEventCenter);
										break;
								}

								_runAnalysisThread = new Thread(() =>
								{
									// These property setters run on the worker thread and depend
									// on the binding engine passing the change notifications to
									// the UI.
									_fieldData.BarValue = 0;
									RunAnalysisIsEnable = false;
									VisiblityStatus = Visibility.Visible;
									director.RunAnalysis();
									VisiblityStatus = Visibility.Hidden;
									RunAnalysisIsEnable = true;
								});
								_runAnalysisThread.Start();
							}
						}
						else
						{
							DateTimeComplete?.Invoke();
						}

					}
					else
					{
						DateTimeComplete?.Invoke();
					}
				}
				else
				{
					ConnectEventCompleted?.Invoke();
				}
			}
		}
		#endregion
		#region Commands.

		/// <summary>
		/// Run analysis command.
		/// </summary>
		private ICommand _runAnalysisCmd;
		public ICommand RunAnalysisCmd
		{
			get
			{
				if (_runAnalysisCmd == null)
				{
					_runAnalysisCmd = new RelayCommand(obj =>
					{
						RunAnalysis();
					});
				}
				return _runAnalysisCmd;
			}
		}

		/// <summary>
		/// Cancels command.
		/// </summary>
		private ICommand _cancelCmd;
		public ICommand CancelCmd
		{
			get
			{
				if (_cancelCmd == null)
				{
					_cancelCmd = new RelayCommand(obj =>
					{
						CancelCmdFunc();
					});
				}
				return _cancelCmd;
			}
		}

		public bool CancelCmdFunc()
		{
			// While Run Analysis is disabled, a run is in progress; otherwise there is nothing to
			// cancel and closing may go ahead.
			if (!_runAnalysisIsEnable)
			{
				// The view's confirmation returns false on No, and the null-conditional call gives
				// null when no handler is attached; both leave the run going.
				if (EnterCancel?.Invoke() == true)
				{
					//Cancel the create zip running.
					if (_runAnalysisThread.IsAlive)
					{
						// Thread.Abort raises ThreadAbortException inside the worker, so the UI
						// state it would have restored is reset here instead.
						_runAnalysisThread.Abort();
						RunAnalysisIsEnable = true;
						_fieldData.BarValue = 0;
						VisiblityStatus = Visibility.Hidden;
						_runAnalysisThread.DisableComObjectEagerCleanup();
						//Record the user operator into log message.
						string message = "已執行的任務已取消";
						// The cancellation line is added to the log text.
						_fieldData.LogText += string.Format("{0} {1}\n", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), message);
					}

					//Cancle the job and terminal msinfo32, it also keep from create folder to zip package.
					Process[] msinfo32 = Process.GetProcessesByName("msinfo32");
					if (msinfo32 != null)
					{
						foreach (Process t in msinfo32)
						{
							t.Kill();
							t.Close();
						}
					}

					// Removes the partly collected data only if the staging folder was created
					// before the cancel.
					if (Directory.Exists(_fieldData.ForderPath))
					{
						RemoveTempFolder removeTempFolder = new RemoveTempFolder();
						removeTempFolder.RemoveAllFile(_fieldData.ForderPath);
					}

					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Test connect the SQL Server.
		/// </summary>
		private ICommand _testConnect;
		public ICommand TestConnect
		{
			get
			{
				if (_testConnect == null)
				{
					_testConnect = new RelayCommand(obj =>
					{
						TestConnectFunc();
					});
				}
				return _testConnect;
			}
		}

		private Thread TestConnectFunc()
		{
			if (!(string.IsNullOrEmpty(_fieldData.HostName) || string.IsNullOrEmpty(_fieldData.Account) || string.IsNullOrEmpty(PasswordHandler.Invoke())))
			{
				Thread testConnectThread = new Thread(() =>
				{
					TestEnabledConnect = false;
					BusySmallStatus = Visibility.Visible;
					TestConnectSQL testConnectSQL = new TestConnectSQL();
					WriteLogText writeLogText = new WriteLogText();
					// The password delegate is called from this worker thread.
					_connectStatus = testConnectSQL.TestConnect(_fieldData.HostName, _fieldData.Account, PasswordHandler.Invoke());
					if (_connectStatus)
					{
						_fieldData.LogText = writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("SQLConnectionSuccessful"), _fieldData.LogText);
					}
					else
					{
						_fieldData.LogText = writeLogText.WriteLog(LanguageDataModel.GetLanguageContext("SQLConnectionFailed"), _fieldData.LogText);
					}
					BusySmallStatus = Visibility.Hidden;
					TestEnabledConnect = true;
				});
				testConnectThread.Start();
				return testConnectThread;
			}
			else
			{
				ConnectEventCompleted?.Invoke();
				return null;
			}
		}

		/// <summary>
		/// Enable to browse a storage path.
		/// </summary>
		private ICommand _browsePath;
		public ICommand BrowsePath
		{
			get
			{
				if (_browsePath == null)
				{
					_browsePath = new RelayCommand(obj =>
					{
						BrowsePathCmd();
					});
				}
				return _browsePath;
			}
		}

		private void BrowsePathCmd()
		{
			OnBrowseEventCompleted?.Invoke();
		}
		#endregion

		#region Constructors
		private Thread _runAnalysisThread;
		private bool _connectStatus = false;

		public MainWindowViewModel()
		{
			//Initialize language context.
			LanguageContext = LanguageDataModel.LanguageContext;

			_products = GetProductsXml();
			_fieldData = new FieldData();

			// GetInstanceNames returns null if the registry read fails, and calling Contains on
			// null would throw here.
			if (GetInstanceNames().Contains("SQLEXPRESS"))
			{
				// With a local SQLEXPRESS instance, the default server is "<machine>\SQLEXPRESS";
				// otherwise it is the bare machine name.
				_fieldData.HostName = string.Format(@"{0}\SQLEXPRESS", Dns.GetHostName());
			}
			else
			{
				_fieldData.HostName = Dns.GetHostName();
			}
			//If the Product.xml is not present, it will create a message gateway system item into product ItemsSource.
			//If it is present, product ItemsSource also is loaded the config file.
		}

		#region Get products and SQLServer instance names.
		private ObservableCollection<string> GetProductsXml()
		{
			try
			{
				XmlDocument objConfig = new XmlDocument();
				// Setting the XmlResolver to null stops external entities and DTDs from being
				// resolved while loading.
				objConfig.XmlResolver = null;
				ObservableCollection<string> objProductList = new ObservableCollection<string>();
				// The path is built from the executable's folder, wherever the process was started.
				string productFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Product.xml");
				if (File.Exists(productFolder))
				{
					objConfig.Load(productFolder);
					// Every child of the root Product element becomes one list entry, taken from
					// its inner text.
					foreach (XmlNode xmlChildNodeList in objConfig.SelectSingleNode("Product").ChildNodes)
					{
						string productItem = xmlChildNodeList.InnerText;
						objProductList.Add(productItem);
					}
					objConfig = null;
					return objProductList;
				}
				else
				{
					objProductList.Add("MessageGatewaySystem");
					return objProductList;
				}
			}
			catch (Exception)
			{
				// Any load or parse error gives the default product, as a missing file does.
				return new ObservableCollection<string> { "MessageGatewaySystem" };
			}
		}

		private ObservableCollection<string> GetInstanceNames()
		{
			try
			{
				//RegistryView.Registry32 or RegistryView.Registry64  
				RegistryView registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
				using (RegistryKey hklm = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView))
				{
					ObservableCollection<string> instanceNames = new ObservableCollection<string>();
					// The key's value names are the instance names; MSSQLSERVER denotes the
					// default instance.
					using (RegistryKey instanceKey = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL", false))
					{
						if (instanceKey == null)
						{
							return instanceNames;
						}

						foreach (var instanceName in instanceKey.GetValueNames())
						{
							instanceNames.Add(instanceName);
						}
						return instanceNames;
					}
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
		#endregion
		#endregion
	}
}
