using POSCelulares_WPF.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using ModernWpf.Controls;

namespace POSCelulares_WPF.CustomControls
{
    /// <summary>
    /// A list with a search box above it; typing shows only the items whose text contains the
    /// search, ignoring case.
    /// </summary>
    public partial class SearchableListView : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                name: nameof(ItemsSource),
                propertyType: typeof(IEnumerable),
                ownerType: typeof(SearchableListView),
                typeMetadata: new PropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(
                name: nameof(SelectedItem),
                propertyType: typeof(object),
                ownerType: typeof(SearchableListView),
                typeMetadata: new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent(
                nameof(SelectionChanged),
                RoutingStrategy.Bubble,
                typeof(SelectionChangedEventHandler),
                typeof(SearchableListView));

        private ICollectionView _view;
        private string _searchText;

        public SearchableListView()
        {
            InitializeComponent();

            ListViewItems.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (SearchableListView)d;

            // The list gets its own view of the source, so the search does not filter other
            // controls bound to the same collection.
            control._view = e.NewValue switch
            {
                null => null,
                IList list => new ListCollectionView(list),
                _ => new CollectionView((IEnumerable)e.NewValue)
            };

            if (control._view != null)
                control._view.Filter = control.FilterItem;

            control.ListViewItems.ItemsSource = control._view;
        }

        private bool FilterItem(object item)
        {
            return string.IsNullOrEmpty(_searchText) || Misc.Contains(item?.ToString(), _searchText);
        }

        private void AutoSuggestBoxSearch_TextChanged(AutoSuggestBox sender, AutoSuggestBoxTextChangedEventArgs args)
        {
            _searchText = sender.Text;
            _view?.Refresh();
        }

        private void AutoSuggestBoxSearch_QuerySubmitted(AutoSuggestBox sender, AutoSuggestBoxQuerySubmittedEventArgs args)
        {
            // Submitting picks the item with that text, ignoring case. Text that matches no item is
            // added to the source first: the lists offer only values used before, so a new brand,
            // model or service can be entered only here.
            var text = args.QueryText?.Trim();
            if (string.IsNullOrEmpty(text) || _view == null)
                return;

            var item = _view.SourceCollection.Cast<object>()
                .FirstOrDefault(x => string.Equals(x?.ToString(), text, StringComparison.CurrentCultureIgnoreCase));
            if (item == null && ItemsSource is ICollection<string> strings && !strings.IsReadOnly)
            {
                // The entry takes the form the bound model keeps (trimmed, upper-cased), so the
                // list still holds the selection when the model's value is read back.
                var binding = GetBindingExpression(SelectedItemProperty);
                var property = binding?.ResolvedSource?.GetType().GetProperty(binding.ResolvedSourcePropertyName);
                if (property != null)
                {
                    property.SetValue(binding.ResolvedSource, text);
                    text = property.GetValue(binding.ResolvedSource) as string ?? text;
                }

                strings.Add(text);
                item = text;
            }

            if (item != null)
                SelectedItem = item;
        }

        private void ListViewItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The inner list's event stops here, so it does not reach selectors further up (such
            // as a TabControl); the control raises its own with itself as the sender.
            e.Handled = true;
            RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, e.RemovedItems, e.AddedItems));
        }
    }
}
