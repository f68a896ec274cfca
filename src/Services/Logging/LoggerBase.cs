/*
 * Every logging overload funnels into the abstract Log(date, path, member, line, msg), which
 * subclasses format and write. Exceptions are turned into text (type, message, stack trace, and
 * the inner exception's message and trace) before logging. One static lock serialises writes
 * across all instances.
 */
using Prism.Logging;
using System;
using System.IO;
using System.Text;

namespace Dispatch.Services.Logging
{
  public abstract class LoggerBase : TextLogger, ILoggerSvc
  {
    /// <summary>
    /// Static, so all logger instances share it; the lock is re-entrant, so the exception overload
    /// can hold it while calling the other overloads.
    /// </summary>
    private static readonly object LogLock = new object();

    protected abstract void Log( DateTime date, string path, string memberName, int lineNumber, string msg );

    public LoggerBase( TextWriter writer ) : base( writer )
    {
    }

    public void Log( string msg, string path = "", string memberName = "", int lineNumber = 0 )
    {
      lock ( LogLock )
      {
        // Only the file name of path is kept, so "C:\src\Foo.cs" is logged as "Foo".
        Log( DateTime.Now, Path.GetFileNameWithoutExtension( path ), memberName, lineNumber, msg );
      }
    }

    /// <summary>
    /// Null objects and objects whose ToString is blank are dropped without logging.
    /// </summary>
    public void Log( object msg, string path = "", string memberName = "", int lineNumber = 0 )
    {
      if ( msg != null )
      {
        var s = msg.ToString();
        if ( !String.IsNullOrWhiteSpace( s ) )
        {
          Log( s, path, memberName, lineNumber );
        }
      }
    }

    /// <summary>
    /// Holding the lock across both calls keeps the message and its exception text next to each
    /// other in the log.
    /// </summary>
    public void Log( string msg, Exception e, string path = "", string memberName = "", int lineNumber = 0 )
    {
      lock ( LogLock )
      {
        Log( msg, path, memberName, lineNumber );
        Log( e, path, memberName, lineNumber );
      }
    }

    public void Log( Exception e, string path = "", string memberName = "", int lineNumber = 0 )
    {
      if ( e == null )
      {
        return;
      }

      StringBuilder sb = new StringBuilder();
      sb.AppendLine( e.GetType().ToString() );
      if ( !String.IsNullOrWhiteSpace( e.Message ) )
      {
        sb.AppendLine( e.Message );
      }
      if ( !String.IsNullOrWhiteSpace( e.StackTrace ) )
      {
        sb.AppendLine( e.StackTrace );
      }
      // Only one level of inner exception is written.
      if ( e.InnerException != null && !String.IsNullOrWhiteSpace( e.InnerException.Message ) )
      {
        sb.AppendLine( e.InnerException.Message );
      }
      if ( e.InnerException != null && e.InnerException.StackTrace != null )
      {
        sb.AppendLine( e.InnerException.StackTrace );
      }

      Log( sb.ToString(), path, memberName, lineNumber );
    }

    /// <summary>
    /// Logs first, then throws the same exception object to the caller.
    /// </summary>
    public void LogThenThrow( Exception e, string path = "", string memberName = "", int lineNumber = 0 )
    {
      Log( e, path, memberName, lineNumber );

      throw e;
    }
  }
}
