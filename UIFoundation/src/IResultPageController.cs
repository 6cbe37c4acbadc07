/*
 * Page controller typed by a result; it adds no members of its own.
 */
namespace UIFoundation.Navigation
{
	public interface IResultPageController<TResult> : IPageController
	{ }
}
