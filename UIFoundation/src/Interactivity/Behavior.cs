using System;
using System.Windows;

namespace UIFoundation.Interactivity
{
	/// <summary>
	/// A Freezable, so that bindings on a behavior find the data context of the element it is on.
	/// </summary>
	public abstract class Behavior : Freezable
	{
		public DependencyObject AssociatedObject { get; private set; }

		public void Attach(DependencyObject associatedObject)
		{
			AssociatedObject = associatedObject;
			OnAttached();
		}

		public void Detach()
		{
			OnDetaching();
			AssociatedObject = null;
		}

		protected virtual void OnAttached()
		{ }

		protected virtual void OnDetaching()
		{ }

		protected override Freezable CreateInstanceCore()
		{
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	public abstract class Behavior<T> : Behavior
		where T : DependencyObject
	{
		protected new T AssociatedObject
		{
			get { return (T)base.AssociatedObject; }
		}
	}
}
