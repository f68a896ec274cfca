/*
 * Formats each entry as an invariant-culture timestamp, the caller's file, member and line, then
 * the message, and writes it through Prism's TextLogger in the Info category.
 */
using Prism.Logging;
using System;
using System.Globalization;
using System.IO;

namespace Dispatch.Services.Logging
{
  internal class LoggerSvc : LoggerBase
  {
    public LoggerSvc( TextWriter writer ) : base( writer )
    {
    }

    protected override void Log( DateTime date, string path, string memberName, int lineNumber, string msg )
    {
      // HH is the 24-hour clock, and the invariant culture keeps the timestamp the same on every
      // machine.
      var line = $"{date.ToString( "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture )} - {path}:{memberName}:{lineNumber} - {msg}";
      base.Log( line, Category.Info, Priority.None );
    }
  }
}
