/*
 * Checks that ResourcesModel.Instanse returns the English text that the resx holds for one key.
 */
using LocalizationSource.Properties;
using Xunit;

namespace Tests
{
    public class LocalizationSourceTests
    {
        [Fact]
        public void InstanseReadsTheTextOfTheResx()
        {
            Assert.Equal("Are you sure you want to remove the selected files?", ResourcesModel.Instanse.MAPP_SID_SURE_WANT_TO_REMOVE_SELECTED_FILES);
        }
    }
}
