namespace UIFoundation.Navigation.Controls
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Shows a view model through the view that its <see cref="RelatedViewAttribute"/> names.
    /// </summary>
    public class RelatedViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var relatedView = item?.GetType().GetCustomAttributes(typeof(RelatedViewAttribute), true).Cast<RelatedViewAttribute>().FirstOrDefault();
            if (relatedView == null)
                return null;

            return new DataTemplate { VisualTree = new FrameworkElementFactory(relatedView.View) };
        }
    }
}
