using System;
using System.Diagnostics;
using System.Threading;
using BelveNo.BusinessEntities;
using BelveNo.Common.Logging;

namespace BelveNo.Business.Common
{
  /// <summary>
  /// Runs a processing command (the command's name is the command line) on a recording, with the
  /// recording's file as its last argument.
  /// </summary>
  public static class CommandRunner
  {
    public static void RunCommand(ProcessingCommand command, Recording recording)
    {
      RunCommand(command, Timeout.Infinite, recording);
    }

    /// <summary>
    /// Waits at most timeoutMilliseconds for the command to end.
    /// </summary>
    public static void RunCommand(ProcessingCommand command, int timeoutMilliseconds, Recording recording)
    {
      using (Process process = Start(command, recording))
      {
        if (!process.WaitForExit(timeoutMilliseconds))
        {
          Logger.Warn("Processing command '{0}' did not end within {1} ms.", command.Name, timeoutMilliseconds);
        }
      }
    }

    /// <summary>
    /// Waits for the command to end, or kills it when the stop event is set first.
    /// </summary>
    public static void RunProcessingCommand(ProcessingCommand command, WaitHandle stopEvent, Recording recording)
    {
      using (Process process = Start(command, recording))
      {
        while (!process.WaitForExit(1000))
        {
          if (stopEvent.WaitOne(0, false))
          {
            process.Kill();
            break;
          }
        }
      }
    }

    private static Process Start(ProcessingCommand command, Recording recording)
    {
      string commandLine = command.Name.Trim();
      string fileName = commandLine;
      string arguments = String.Empty;
      int split = commandLine.StartsWith("\"") ? commandLine.IndexOf('"', 1) + 1 : commandLine.IndexOf(' ');
      if (split > 0)
      {
        fileName = commandLine.Substring(0, split).Trim('"');
        arguments = commandLine.Substring(split).Trim();
      }
      var startInfo = new ProcessStartInfo(fileName, (arguments + " \"" + recording.RecordingFileName + "\"").Trim()) { UseShellExecute = false };
      Logger.Info("Running '{0} {1}'.", startInfo.FileName, startInfo.Arguments);
      return Process.Start(startInfo);
    }
  }
}
