/*
 * Adds InsertRange and RemoveRange to an observable collection. Each changes the backing list in
 * one step and raises a single Reset notification, together with Count and Item[] changes, instead
 * of one event per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;


namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// 支持批量插入與刪除的可觀察集合
    /// </summary>
    public class ObservableCollectionAdv<T> : ObservableCollection<T>
    {
        /// <summary>
        ///Remove range - any existing events remain valid
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            // Throws, as the base class's own edits do, when a collection-changed handler is still
            // running and the change would reach more than one handler.
            this.CheckReentrancy();
            // Items is the List<T> created by the base parameterless constructor, which this class
            // always uses.
            List<T> list = this.Items as List<T>;
            //manipulate the list directly       
            list.RemoveRange(index, count);
            OnReset();
        }
        /// <summary>
        ///Insert range - any existing events remain valid
        /// </summary>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            CheckReentrancy();
            List<T> list = this.Items as List<T>;
            list.InsertRange(index, collection);

            OnReset();
        }

        private void OnReset()
        {
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            // Reset carries no indexes, so listeners must reread the whole collection.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
