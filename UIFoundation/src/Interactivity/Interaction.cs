using System.Windows;

namespace UIFoundation.Interactivity
{
	/// <summary>
	/// Puts behaviors on an element from XAML: &lt;i:Interaction.Behaviors&gt;...&lt;/i:Interaction.Behaviors&gt;.
	/// </summary>
	public static class Interaction
	{
		// Registered under another name, so that XAML goes through GetBehaviors and adds to the
		// collection made there.
		private static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

		public static BehaviorCollection GetBehaviors(DependencyObject obj)
		{
			var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if (behaviors == null)
			{
				behaviors = new BehaviorCollection(obj);
				obj.SetValue(BehaviorsProperty, behaviors);
			}
			return behaviors;
		}
	}
}
