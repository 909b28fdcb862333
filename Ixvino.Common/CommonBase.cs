/*
 * Offers static helpers: it builds numbered message keys and looks them up in a resource manager,
 * fills properties from their DefaultValue attributes, and compares or deep-copies objects by
 * serializing them with BinaryFormatter. It also loads a type from an assembly file, queries,
 * starts and stops Windows services on the local machine, and writes to the Windows event log. The
 * static fields hold read-only product and service identifiers, a resource manager for message
 * text and, in a nested class, the current user's id, name and token. The helper methods do not
 * share state with each other.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;

namespace Ixvino.Common
{
    public static class CommonBase
    {
        /// <summary>
        /// 取得分堪系統訊息
        /// </summary>
        /// <param name="codeNumber">訊息編號(Number or Key)</param>
        /// <returns></returns>
        public static string GetMessage(ResourceManager resourceManager, int codeNumber, string cultureID)
        {
            string Result = string.Empty;
            // Declared outside the try so the catch can report the same key the lookup used.
            string SearchTag = string.Empty;

            try
            {
                // A null or empty culture falls back to the name of the current thread's UI
                // culture.
                cultureID = string.IsNullOrEmpty(cultureID) ? System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() : cultureID;
                // The key is the prefix CD plus the number padded to at least four digits, so 7
                // becomes CD0007 and 12345 stays CD12345.
                SearchTag = string.Format("{0}{1:d4}", "CD", codeNumber);
                // CreateSpecificCulture turns a neutral name such as zh into a specific culture; a
                // name it doesn't recognise throws, and the catch handles that.
                CultureInfo culture = CultureInfo.CreateSpecificCulture(cultureID);
                // With a resource manager, a key that isn't found makes GetString return null, and
                // formatting null gives an empty string rather than the fallback text.
                Result = resourceManager != null ? string.Format("{0}", resourceManager.GetString(SearchTag, culture)) : string.Format("Unknow message:{0}", SearchTag);
            }
            catch
            {
                // Any exception, such as a bad culture name or a missing resource set, yields the
                // fallback text with the key.
                Result = string.Format("Unknow message:{0}", SearchTag);
            }
            return Result;
        }

        /// <summary>
        /// 加入此函式於automapper部份
        /// 使用config.BeforeMap(Ixvino.Common.CommonBase.SetDefaultValueToProperty);
        /// </summary>
        /// <param name="obj"></param>
        public static void SetDefaultValueToProperty(object obj)
        {
            // Goes through every property TypeDescriptor reports for the object and overwrites
            // each one that has a DefaultValueAttribute with that value, discarding what it held;
            // a WebServiceConfiguration gets each of its URLs reset to its declared default this
            // way.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(obj))
            {
                DefaultValueAttribute attr =
                    (DefaultValueAttribute)prop.Attributes[typeof(DefaultValueAttribute)];

                if (attr != null)
                {
                    prop.SetValue(obj, attr.Value);
                }
            }
        }

        /// <summary>
        /// 兩個物件(非基本物件)是否完全相同
        /// </summary>
        /// <param name="obj1">物件1</param>
        /// <param name="obj2">物件2</param>
        /// <returns>是否完全相等</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static bool IsEquals(object obj1, object obj2)
        {
            // The Synchronized attribute lets only one call run at a time; i indexes byteObj1 in
            // step with the loop over byteObj2.
            int i = 0;
            bool isEquals = true;
            // Either argument being null gives false, so two nulls also count as unequal.
            if ((obj1 == null) || (obj2 == null)) { return false; }

            // Equality means identical serialized bytes, which include type information, so equal
            // values held in different types compare unequal, and a type that isn't serializable
            // throws here.
            byte[] byteObj1 = ToBinary(obj1);
            byte[] byteObj2 = ToBinary(obj2);

            // Buffers of different length can't match; equal lengths are compared byte by byte
            // until the first difference.
            if (byteObj1.Length == byteObj2.Length)
            {
                foreach (byte b in byteObj2)
                {
                    if (byteObj1[i] != b)
                    {
                        isEquals = false;
                        break;
                    }
                    i++;
                }
            }
            else
            {
                isEquals = false;
            }
            return isEquals;
        }

        /// <summary>
        /// Serializes the whole object graph into a memory buffer and returns its bytes for
        /// IsEquals to compare.
        /// </summary>
        private static byte[] ToBinary(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter b = new BinaryFormatter();
                b.Serialize(ms, obj);
                byte[] inputAsByteArray = ms.ToArray();
                ms.Close();
                return inputAsByteArray;
            }
        }

        /// <summary>
        /// 取得較確定型別之屬性名稱
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expr"></param>
        /// <returns>屬性名稱</returns>
        public static string GetVariableName<T>(Expression<Func<T>> expr)
        {
            // The lambda body must be a member access: () => user.Name returns Name, while a body
            // such as a method call makes this cast throw InvalidCastException.
            var body = (MemberExpression)expr.Body;
            return body.Member.Name;
        }

        /// <summary>
        /// 取得較確定型別方法之全名。使用於判斷方法是否存在。
        /// </summary>
        /// <param name="functionFullName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Type GetDllMethodType(string functionFullName, string path)
        {
            Assembly tempAssembly;
            Type type = null;
            // Looks up a type, not a method, by its full name: it returns null when the file is
            // missing, and also when the loaded assembly has no type of that name, because
            // Assembly.GetType(string) returns null on a miss.
            FileInfo fileInfo = new FileInfo(path);
            if (fileInfo.Exists)
            {
                // A file that isn't a valid assembly throws BadImageFormatException here.
                tempAssembly = Assembly.LoadFrom(path);
                type = tempAssembly.GetType(functionFullName);
            }
            return type;
        }

        /// <summary>
        /// windows服務是否存在
        /// </summary>
        /// <param name="serviceName">服務名稱</param>
        /// <returns></returns>
        public static bool IsServiceInstalled(string serviceName)
        {
            // Matches the service name exactly, with case, against every service on the local
            // machine; display names are not checked.
            return ServiceController.GetServices().Any(s => s.ServiceName == serviceName);
        }

        /// <summary>
        /// 取得windows服務的狀態
        /// </summary>
        /// <param name="serviceName">服務名稱</param>
        /// <returns></returns>
        public static string GetServiceStatus(string serviceName)
        {
            // The dot means the local machine; the result is the status enum name, such as Running
            // or Stopped, and reading Status throws InvalidOperationException for an unknown
            // service.
            return new ServiceController { MachineName = ".", ServiceName = serviceName }.Status.ToString();
        }

        /// <summary>
        /// windows服務啟動(Timeout 30, 000 毫秒)
        /// </summary>
        /// <param name="serviceName">服務名稱</param>
        public static void StartService(string serviceName)
        {
            // 30000 milliseconds means WaitForStatus gives up after 30 seconds by throwing a
            // System.ServiceProcess.TimeoutException.
            TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
            using (ServiceController _serviceController = new ServiceController())
            {
                _serviceController.MachineName = ".";
                _serviceController.ServiceName = serviceName;

                // Only a start that is already pending is skipped, without waiting; every other
                // status, Running included, goes to Start.
                if (_serviceController.Status != ServiceControllerStatus.StartPending)
                {
                    _serviceController.Start();
                    _serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
                }
            }
        }

        /// <summary>
        /// windows服務停止(Timeout 30, 000 毫秒)
        /// </summary>
        /// <param name="serviceName">服務名稱</param>
        public static void StopService(string serviceName)
        {
            TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
            using (ServiceController _serviceController = new ServiceController())
            {
                _serviceController.MachineName = ".";
                _serviceController.ServiceName = serviceName;

                // A service that is already stopped or stopping is left alone without waiting;
                // otherwise the call blocks for up to 30 seconds until it reports Stopped.
                if (_serviceController.Status != ServiceControllerStatus.Stopped
                        && _serviceController.Status != ServiceControllerStatus.StopPending)
                {
                    _serviceController.Stop();
                    _serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                }
            }
        }

        /// <summary>
        /// 深層複製物件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T DeepClone<T>(T source)
        {
            // The check reads the declared type T, so every object in the graph must still be
            // serializable or Serialize throws.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", nameof(source));
            }

            // A null source returns default(T) without serializing anything.
            if (source != null)
            {
                using (var stream = new MemoryStream())
                {
                    var formatter = new BinaryFormatter();
                    formatter.Serialize(stream, source);
                    // Rewinds to the start so Deserialize reads what was just written instead of
                    // starting at the end of the stream.
                    stream.Seek(0, SeekOrigin.Begin);
                    return (T)formatter.Deserialize(stream);
                }
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// 寫入Windows EventViewer
        /// </summary>
        /// <param name="application">Application Name</param>
        /// <param name="source">Sorurce</param>
        /// <param name="message">Message</param>
        public static void WriteEventLog(string application, string source, string message)
        {
            // Registers the application name as a source in the Application log the first time it
            // is used; creating a source needs administrative rights.
            if (!EventLog.SourceExists(application))
            {
                EventLog.CreateEventSource(application, "Application");
            }
            // The application name is the event source, and the source argument appears only as
            // text in the message body.
            EventLog.WriteEntry(application, string.Format("Source: {0}\nMessage: {1}", source, message));
        }

        /// <summary>
        /// 預設語系
        /// </summary>
        public readonly static string DefaultCultureID = "en-US";

        /// <summary>
        /// 產品識別碼-安控
        /// </summary>
        public readonly static int ProductNumberUTUA = 350;

        /// <summary>
        /// 產品識別碼-人事資訊
        /// </summary>
        public readonly static int ProductNumberHRM = 351;

        /// <summary>
        /// 產品識別碼-ATC
        /// </summary>
        public readonly static int ProductNumberATC = 344;

        /// <summary>
        /// 產品識別碼-AEC
        /// </summary>
        public readonly static int ProductNumberAEC = 345;

        /// <summary>
        /// 產品識別碼-簡訊閘道
        /// </summary>
        public readonly static int ProductNumberMGS = 349;

        /// <summary>
        /// 資料匯接服務
        /// </summary>
        public readonly static string DESServiceName = "DatabaseExchangeService";

        /// <summary>
        /// The extension is given without a leading dot.
        /// </summary>
        public readonly static string SMCConfigExtension = "cfg";

        //存取Message Key現行記憶體
        public static ResourceManager CurrentResourceManager = new System.Resources.ResourceManager("Ixvino.Common.Message", Assembly.GetExecutingAssembly());

        /// <summary>
        /// 目前登入者
        /// </summary>
        public static class CurrentUser
        {
            /// <summary>
            /// 安控使用者帳號
            /// </summary>
            public static int IxvinoUserId = 0;

            /// <summary>
            /// 安控使用者帳號
            /// </summary>
            public static string IxvinoUserName = string.Empty;

            /// <summary>
            /// 存取權杖
            /// </summary>
            public static string Token = string.Empty;
        }
    }
}
