/*
 * Base for bindable objects: RaisePropertyChanged tells listeners, such as WPF bindings, which
 * property changed.
 */
using System.ComponentModel;
using Ixvino.Common;

namespace DiagnosticsCollector.Common
{
    public class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// 多國語系
        /// </summary>
        public object LanguageContext { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            // When no handler is subscribed, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
