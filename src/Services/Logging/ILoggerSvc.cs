using Prism.Logging;
using System;
using System.Runtime.CompilerServices;

namespace Dispatch.Services.Logging
{
  /// <summary>
  /// The logger every part takes from the container. The caller attributes live here, since
  /// callers bind to this interface: a line names the calling file, member and line.
  /// </summary>
  public interface ILoggerSvc : ILoggerFacade
  {
    void Log( string msg, [CallerFilePath] string path = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0 );

    void Log( object msg, [CallerFilePath] string path = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0 );

    void Log( string msg, Exception e, [CallerFilePath] string path = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0 );

    void Log( Exception e, [CallerFilePath] string path = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0 );

    void LogThenThrow( Exception e, [CallerFilePath] string path = "", [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0 );
  }
}
