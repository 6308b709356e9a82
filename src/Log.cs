using System;

namespace ArcEngine
{
    /// <summary>
    /// Severity of a log event.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Info,
        Warning
    }

    /// <summary>
    /// A message to log, with its level and the exception behind it, if any.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        private LogLevel  level;
        private string    message;
        private Exception exception;

        public LogEventArgs( LogLevel level, string message, Exception exception )
        {
            this.level     = level;
            this.message   = message;
            this.exception = exception;
        }

        /// <summary>
        /// Gets the severity
        /// </summary>
        public LogLevel Level
        {
            get { return level; }
        }

        /// <summary>
        /// Gets the message
        /// </summary>
        public string Message
        {
            get { return message; }
        }

        /// <summary>
        /// Gets the exception behind the event, or null
        /// </summary>
        public Exception Exception
        {
            get { return exception; }
        }
    }

    /// <summary>
    /// Engine log, written to the standard output.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Writes one line for the event: its level, its message and the exception's message.
        /// </summary>
        public static void Send( LogEventArgs e )
        {
            if( e.Exception == null )
                Console.WriteLine( "[" + e.Level + "] " + e.Message );
            else
                Console.WriteLine( "[" + e.Level + "] " + e.Message + " : " + e.Exception.Message );
        }
    }
}
