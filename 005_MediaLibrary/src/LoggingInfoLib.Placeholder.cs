// Placeholder for LogGenaration in src/LoggingInfoLib/LogAgentLib.cs until that file is compiled
// (issue 5); delete this file then.
namespace LoggingInfoLib
{
    public class LogGenaration
    {
        public static string startLogging(string strEventName, string strparam = "")
        {
            return null;
        }
    }
}
