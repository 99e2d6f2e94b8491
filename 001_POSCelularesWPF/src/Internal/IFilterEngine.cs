/*
 * Contract for a keyed set of predicates that filter an ICollectionView; Filter tests one item
 * against them, and changes can refresh the view or announce themselves first through
 * PreviewFilterChange.
 */
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Internal
{
    public interface IFilterEngine<T>
    {
        Predicate<T> this[string key] { get; }
        System.ComponentModel.ICollectionView CollectionView { get; set; }
        /// <summary>
        /// Passing false for refreshAfter defers the view refresh to a later RefreshView call.
        /// </summary>
        void AddOrUpdate(string key, Predicate<T> predicate, bool refreshAfter = true);
        void ClearAll(bool refreshAfter = true);
        bool Contains(string key);
        bool Filter(T obj);
        IEnumerator<KeyValuePair<string, Predicate<T>>> GetEnumerator();
        void Remove(string key, bool refreshAfter = true);
        void RefreshView();
        event EventHandler<FiltrosChangedEventArgs<T>> PreviewFilterChange;
    }
}
