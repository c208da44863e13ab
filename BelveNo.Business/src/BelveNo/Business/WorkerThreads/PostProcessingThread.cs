/*
 * Runs a background loop that works through queued post-processing commands in order. Each pass
 * fetches the next queue entry. If none remains, it clears a wakeup time. If the entry is due
 * later, it sets a wakeup and stops the pass. Otherwise it loads the recording and command,
 * removes the entry and runs it. It waits a minute between passes and after errors, and ends once
 * the stop event is signalled.
 */
using System;
using BelveNo.Business.Common;
using BelveNo.ServiceContracts;
using BelveNo.BusinessEntities;
using Recording = BelveNo.BusinessEntities.Recording;
using BelveNo.Common.Logging;
using BelveNo.DataContracts;

namespace BelveNo.Business.WorkerThreads
{
  public class PostProcessingThread : BelveNo.Common.Threading.WorkerThread
  {
    public PostProcessingThread()
      : base("PostProcessing")
    {
    }

    protected override void Run()
    {
      Logger.Write(StringLookup.Get(-2013756502));
      // A ten-second start delay; if stop is signalled during it, the loop never runs.
      bool shouldStop = StopThreadEvent.WaitOne(10000, false);
      int sleepTime = 60000;
      while (!shouldStop)
      {
        try
        {
          ProcessingCommandQueue processingCommandQueue;
          do
          {
            processingCommandQueue = SchedulerFacade.GetProcessingCommandQueue();
            if (processingCommandQueue == null)
            {
              PowerManagement.ClearWakeupTime(StringLookup.Get(-2013756489));
              break;
            }

            // A future entry ends this pass; no later entries are processed until it falls due.
            if (processingCommandQueue.RunAtTime > DateTime.Now)
            {
              var wakeupMinutesBefore = ConfigurationFacade.GetIntValue(StringLookup.Get(-2013745896), StringLookup.Get(-2013756431), true);
              if (wakeupMinutesBefore == null)
              {
                wakeupMinutesBefore = 2;
              }
              // For example, RunAtTime 03:00 with the default of 2 gives a wakeup at 02:58 local
              // time, converted to UTC.
              PowerManagement.SetWakeupTime(StringLookup.Get(-2013756489),
                                            processingCommandQueue.RunAtTime.AddMinutes(-wakeupMinutesBefore.Value).ToUniversalTime());
              break;
            }

            Recording recording = ControlFacade.GetRecordingById(processingCommandQueue.RecordingId);
            ProcessingCommand processingCommand = SchedulerFacade.GetProcessingCommand(processingCommandQueue.ProcessingCommandId);
            // The entry is deleted before the command runs, so a command that throws is not picked
            // up again from the queue.
            SchedulerFacade.DeleteProcessingCommand(processingCommandQueue.ProcessingCommandQueueId);

            CommandRunner.RunProcessingCommand(processingCommand, StopThreadEvent, recording);
            // The zero timeout only polls, so a stop request ends the pass between commands.
            shouldStop = StopThreadEvent.WaitOne(0, false);
          } while (!shouldStop);

          shouldStop = StopThreadEvent.WaitOne(sleepTime, false);
        }
        catch (Exception ex)
        {
          Logger.Error(ex.ToString());
          LogFacade.LogMessage(StringLookup.Get(-2013756489), LogSeverity.Error, ex.Message);
          // The wait after an error keeps failures to at most one pass per minute.
          shouldStop = StopThreadEvent.WaitOne(sleepTime, false);
        }
      }
      Logger.Write(StringLookup.Get(-2013756434));
    }
  }
}
