/*
 * An ObservableCollection that increments SaveRequest.NumberOfRequests each time it raises a
 * collection change, so adds, removes, moves, replaces and clears are counted like property
 * changes. Items passed to the copying constructor raise no change and are not counted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AmbrosiaCharacterSheets.Core.Helpers
{
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        public ExtendedObservableCollection()
            : base()
        {
        }

        public ExtendedObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        protected override void OnCollectionChanged (System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            SaveRequest.NumberOfRequests++;
        }
    }
}
