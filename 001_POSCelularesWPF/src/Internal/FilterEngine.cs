using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSCelulares_WPF.Internal
{
    /// <summary>
    /// An item passes the view's filter only when every named predicate accepts it; with no
    /// predicates every item passes.
    /// </summary>
    public class FilterEngine<T> : IFilterEngine<T>
    {
        private readonly Dictionary<string, Predicate<T>> _filtros = new();
        private ICollectionView _collectionView;

        public Predicate<T> this[string key] => _filtros[key];

        public ICollectionView CollectionView
        {
            get => _collectionView;
            set
            {
                _collectionView = value;
                if (_collectionView != null)
                    _collectionView.Filter = o => Filter((T)o);
            }
        }

        public event EventHandler<FiltrosChangedEventArgs<T>> PreviewFilterChange;

        public void AddOrUpdate(string key, Predicate<T> predicate, bool refreshAfter = true)
        {
            OnPreviewFilterChange(FilterEngineAction.AddOrUpdate, key);
            _filtros[key] = predicate;

            if (refreshAfter)
                RefreshView();
        }

        /// <summary>
        /// PreviewFilterChange is raised as a Remove for each key.
        /// </summary>
        public void ClearAll(bool refreshAfter = true)
        {
            foreach (var key in new List<string>(_filtros.Keys))
                OnPreviewFilterChange(FilterEngineAction.Remove, key);

            _filtros.Clear();

            if (refreshAfter)
                RefreshView();
        }

        public bool Contains(string key) => _filtros.ContainsKey(key);

        public bool Filter(T obj)
        {
            foreach (var predicate in _filtros.Values)
            {
                if (!predicate(obj))
                    return false;
            }

            return true;
        }

        public IEnumerator<KeyValuePair<string, Predicate<T>>> GetEnumerator() => _filtros.GetEnumerator();

        /// <summary>
        /// A key that is not present changes nothing and raises nothing.
        /// </summary>
        public void Remove(string key, bool refreshAfter = true)
        {
            if (!_filtros.ContainsKey(key))
                return;

            OnPreviewFilterChange(FilterEngineAction.Remove, key);
            _filtros.Remove(key);

            if (refreshAfter)
                RefreshView();
        }

        public void RefreshView()
        {
            _collectionView?.Refresh();
        }

        private void OnPreviewFilterChange(FilterEngineAction action, string key)
        {
            PreviewFilterChange?.Invoke(this, new FiltrosChangedEventArgs<T>(action, key));
        }
    }
}
