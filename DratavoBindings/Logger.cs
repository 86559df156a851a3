using System;
using System.Diagnostics;

namespace Dratavo.Logging
{
    /// <summary>
    /// Writes the library's errors to <see cref="Trace"/>.
    /// </summary>
    public static class Logger
    {
        public static void Error(Exception ex, string message)
        {
            Trace.TraceError("{0} {1}", message, ex);
        }

        public static void Error(string message)
        {
            Error(null, message);
        }
    }

    /// <summary>
    /// Writes errors of one named category to <see cref="Trace"/>.
    /// </summary>
    public class LogCategory
    {
        private readonly string _name;

        public LogCategory(string name)
        {
            _name = name;
        }

        public void Error(Exception ex, string message, object data = null)
        {
            Logger.Error(ex, string.Format("[{0}] {1} {2}", _name, message, data));
        }
    }
}
