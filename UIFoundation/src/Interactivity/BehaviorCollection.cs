/*
 * Attaches each behavior added to the collection to its element and detaches each behavior that is
 * removed.
 */
using System.Collections.Specialized;
using System.Windows;

namespace UIFoundation.Interactivity
{
	public sealed class BehaviorCollection : FreezableCollection<Behavior>
	{
		private readonly DependencyObject associatedObject;

		internal BehaviorCollection(DependencyObject associatedObject)
		{
			this.associatedObject = associatedObject;
			((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Old items are detached before new ones attach, so a replaced behavior lets go first.
			if (e.OldItems != null)
				foreach (Behavior behavior in e.OldItems)
					behavior.Detach();
			if (e.NewItems != null)
				foreach (Behavior behavior in e.NewItems)
					behavior.Attach(associatedObject);
		}

		protected override Freezable CreateInstanceCore()
		{
			// A Freezable copy gets a new collection tied to the same element.
			return new BehaviorCollection(associatedObject);
		}
	}
}
