/*
 * A single shared logger that writes formatted messages as trace information.
 */
using System.Diagnostics;

namespace SmartView2.Core
{
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        public void LogMessageFormat(string format, params object[] args)
        {
            Trace.TraceInformation(format, args);
        }
    }
}
