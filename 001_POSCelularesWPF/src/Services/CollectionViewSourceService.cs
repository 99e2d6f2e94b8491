/*
 * Wraps a WPF CollectionViewSource: subclasses bind to its View and set its source as an
 * ObservableCollection, which the getter casts back from Source.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace POSCelulares_WPF.Services
{
	public abstract class CollectionViewSourceService<T>
	{
		protected CollectionViewSource cvs = new CollectionViewSource();

		public ObservableCollection<T> SourceCollection
		{
			get
			{
				return (ObservableCollection<T>)cvs.Source;
			}
			set
			{
				cvs.Source = value;
			}
		}

		public ICollectionView View => cvs.View;
	}
}
