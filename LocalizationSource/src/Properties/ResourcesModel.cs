/*
 * Exposes the localized strings of Resources as instance properties of one shared object,
 * Instanse, so they can be reached through an object instead of the static class.
 */
namespace LocalizationSource.Properties {
    
    /// <summary>
    /// Each property is an expression body, so it reads Resources on every access and holds no
    /// copy; a new string needs a matching property here.
    /// </summary>
    public class ResourcesModel {
        
        /// <summary>
        /// Created once with the type and never replaced, as the property has no setter.
        /// </summary>
        public static ResourcesModel Instanse { get; } = new ResourcesModel();
        
        /// <summary>
        /// Each property name is the same as the Resources member it returns.
        /// </summary>
        public string COM_SID_ERROR_KR_ERROR => Resources.COM_SID_ERROR_KR_ERROR;
        
        public string COM_TV_SID_UNABLE_TO_ADD_CONTENT_MAXIMUM_MSG => Resources.COM_TV_SID_UNABLE_TO_ADD_CONTENT_MAXIMUM_MSG;
        
        public string MAPP_SID_ADDED_TO_QUEUE => Resources.MAPP_SID_ADDED_TO_QUEUE;
        
        public string MAPP_SID_CONTENT_ALREADY_SELECTED => Resources.MAPP_SID_CONTENT_ALREADY_SELECTED;
        
        public string MAPP_SID_CONTENT_SENT_BECAUSE_FORMAT_NOT => Resources.MAPP_SID_CONTENT_SENT_BECAUSE_FORMAT_NOT;
        
        public string MAPP_SID_NO_FILES_HAVE_BEEN_SELECTED => Resources.MAPP_SID_NO_FILES_HAVE_BEEN_SELECTED;
        
        public string MAPP_SID_ONLY_SMARTVIEW_REMOVED => Resources.MAPP_SID_ONLY_SMARTVIEW_REMOVED;
        
        public string MAPP_SID_PLAY_ON_TV => Resources.MAPP_SID_PLAY_ON_TV;
        
        public string MAPP_SID_PRESS_THE_PLAY_BUTTON_TO_PLAY_THE_CONTENT_ON_YOUR_TV => Resources.MAPP_SID_PRESS_THE_PLAY_BUTTON_TO_PLAY_THE_CONTENT_ON_YOUR_TV;
        
        public string MAPP_SID_REMOVE_FILES => Resources.MAPP_SID_REMOVE_FILES;
        
        public string MAPP_SID_REMOVE_FOLDER => Resources.MAPP_SID_REMOVE_FOLDER;
        
        public string MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FILES => Resources.MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FILES;
        
        public string MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FOLDERS => Resources.MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FOLDERS;
        
        public string MAPP_SID_THIS_CONTENT_HAS_ALREADY_BEEN_ADDED => Resources.MAPP_SID_THIS_CONTENT_HAS_ALREADY_BEEN_ADDED;
        
        public string MAPP_SID_THIS_CONTENT_IS_ALREADY_SELECTED => Resources.MAPP_SID_THIS_CONTENT_IS_ALREADY_SELECTED;
        
        public string MAPP_SID_UNABLE_PLAY_CONTENT_TRY => Resources.MAPP_SID_UNABLE_PLAY_CONTENT_TRY;
        
        public string MAPP_SID_UNABLE_SENT_TV_TRY => Resources.MAPP_SID_UNABLE_SENT_TV_TRY;
    }
}
