/*
 * Checks that ObservableCollectionAdv inserts and removes ranges at the given index and raises a
 * single Reset notification per batch rather than one event per item.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Ixvino.WPFUserControl;
using Xunit;

namespace DiagnosticsCollector.Tests
{
    public class WPFUserControlTests
    {
        [Fact]
        public void ObservableCollectionAdvRaisesOneResetPerBatch()
        {
            ObservableCollectionAdv<int> collection = new ObservableCollectionAdv<int> { 1, 5 };
            List<NotifyCollectionChangedAction> actions = new List<NotifyCollectionChangedAction>();
            // Subscribed after the initializer adds 1 and 5, so only the two batch calls are
            // recorded.
            collection.CollectionChanged += (sender, e) => actions.Add(e.Action);

            collection.InsertRange(1, new[] { 2, 3, 4 });
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, collection);
            // The second argument is a count: from index 0 it drops 1 and 2.
            collection.RemoveRange(0, 2);
            Assert.Equal(new[] { 3, 4, 5 }, collection);
            Assert.Equal(new List<NotifyCollectionChangedAction> { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset }, actions);
        }
    }
}
