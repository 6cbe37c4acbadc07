/*
 * Base for bindable objects that raises PropertyChanged only when a property setter actually
 * changes the stored value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UIFoundation
{
	public abstract class BindableBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			// object.Equals handles nulls and value equality; an equal value leaves storage alone
			// and returns false.
			if (Equals(storage, value))
				return false;

			storage = value;
			OnPropertyChanged(this, propertyName);
			return true;
		}

		protected void OnPropertyChanged(object sender, string propertyName)
		{
			PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
		}
	}
}
