/*
 * Checks the LoggerSvc line format by writing into a StringWriter. A line holds a timestamp, the
 * calling class, member and line number, and then the message; for an exception, both the message
 * and the exception's type and text are written.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Dispatch.Services.Logging;
using Xunit;

namespace Dispatch.Tests
{
    /// <summary>
    /// A log line names its time and its caller's file, member and line.
    /// </summary>
    public class LoggerTests
    {
        private static int Line([CallerLineNumber] int line = 0) { return line; }

        [Fact]
        public void A_line_names_its_caller()
        {
            var writer = new StringWriter();
            ILoggerSvc logger = new LoggerSvc(writer);

            // Line is called on the same source line as Log, so CallerLineNumber gives the line
            // number the logger should report.
            logger.Log("relay on"); int line = Line();

            Assert.Matches(new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d - LoggerTests:A_line_names_its_caller:" + line + " - relay on\r?\n$"), writer.ToString());
        }

        [Fact]
        public void A_message_with_an_exception_writes_both()
        {
            var writer = new StringWriter();
            ILoggerSvc logger = new LoggerSvc(writer);

            logger.Log("trigger failed", new InvalidOperationException("no route"));

            string text = writer.ToString();
            Assert.Contains(" - trigger failed", text);
            Assert.Contains("System.InvalidOperationException", text);
            Assert.Contains("no route", text);
        }
    }
}
