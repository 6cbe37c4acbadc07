/*
 * Marks a class with an associated view type.
 */
using System;

namespace UIFoundation.Navigation
{
	/// <summary>
	/// It can only be applied to classes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class RelatedViewAttribute : Attribute
	{
		public Type View { get; private set; }
		public RelatedViewAttribute(Type view)
			: base()
		{
			View = view;
		}
	}
}
