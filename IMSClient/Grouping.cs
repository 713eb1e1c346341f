/*
 * An observable list of items tagged with a group key; the constructor fills the underlying Items
 * list directly, so no change notifications fire during construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IMSClient
{
    /// <summary>
    /// utilizzata per le liste raggruppate
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K GroupKey { get; private set; }
        public Grouping(K key, IEnumerable<T> items)
        {
            GroupKey = key;
            foreach (T t in items)
                Items.Add(t);
        }
    }

}
