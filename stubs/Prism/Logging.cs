// Stand-in for Prism's Logging (ILoggerFacade, TextLogger), written for Dispatch because Prism is not served here.
using System;
using System.IO;

namespace Prism.Logging
{
    /// <summary>Kind of a log entry.</summary>
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    /// <summary>Priority of a log entry.</summary>
    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }

    /// <summary>Logger used by the bootstrapper and services.</summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>Logger that writes each message as one line to a TextWriter.</summary>
    public class TextLogger : ILoggerFacade
    {
        private readonly TextWriter _writer;

        public TextLogger(TextWriter writer)
        {
            _writer = writer ?? throw new ArgumentNullException(nameof(writer));
        }

        /// <summary>Writes the message alone as one line; category and priority are not written.</summary>
        public void Log(string message, Category category, Priority priority)
        {
            _writer.WriteLine(message);
        }
    }
}
