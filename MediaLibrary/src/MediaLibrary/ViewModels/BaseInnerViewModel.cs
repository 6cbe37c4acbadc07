/*
 * Bindable base whose subclasses must refresh their content and handle add-file and add-folder
 * requests.
 */
using UIFoundation;

namespace MediaLibrary.ViewModels
{
    public abstract class BaseInnerViewModel : BindableBase
    {
        public abstract void UpdateContent();

        public abstract void AddFileCommandExposed(object o);

        public abstract void AddFolderCommandExposed(object o);
    }
}
