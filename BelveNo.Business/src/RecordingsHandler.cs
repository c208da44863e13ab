/*
 * Manages recording rows and files: editing a recording found by file name, bulk SQL deletes by
 * user or by retention days, and deleting one recording with its sibling files and folder.
 * Deletion works in two phases. When any file cannot be removed, the row is kept and flagged
 * PendingDelete. A later call with that flag set skips the one-time cleanup and finishes the
 * removal.
 */
using System;
using System.IO;
using System.Collections.Generic;

using NHibernate;
using NHibernate.Criterion;

using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using BelveNo.Business.Control.RecorderTuners;

internal sealed class RecordingEditor: ServiceBase
{
  public RecordingEditor(ISessionContext context)
    : base(context)
  {
  }

  public bool UpdateRecording( string recordingFileName, string newRecordingFileName, DateTime? startTime, DateTime? stopTime )
  {
    // The recording is looked up by its file name; returns false when none matches, and nothing is
    // written.
    Recording recording = new RecordingFinder(GetContext()).FindRecording( recordingFileName );
    if (recording != null)
    {
      // The new file name is set even when both times are null, so passing only a new name renames
      // the row without touching its times.
      recording.RecordingFileName = newRecordingFileName;
      if (startTime != null)
      {
        recording.RecordingStartTime = startTime.Value;
        // The UTC copy is derived from the local value so the two stay in step; a changed start
        // time also clears LastWatchedPosition.
        recording.RecordingStartTimeUtc = recording.RecordingStartTime.ToUniversalTime();
        recording.LastWatchedPosition = null;
      }
      if (stopTime != null)
      {
        recording.RecordingStopTime = stopTime.Value;
        recording.RecordingStopTimeUtc = recording.RecordingStopTime.Value.ToUniversalTime();
      }
      // Update only attaches the change to the session; nothing here flushes it.
      GetSession().Update(recording);
      return true;
    }
    return false;
  }
}

internal sealed class RecordingCleanup: ServiceBase
{
  public RecordingCleanup(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Deletes every Recordings row owned by userId with raw SQL and flushes. The cache provider is
  /// invalidated for that user only afterwards.
  /// </summary>
  public void ClearForRecording( Guid userId )
  {
    ISQLQuery query = GetSession().CreateSQLQuery( "DELETE FROM Recordings WHERE RecordingUserId=:RecordingUserId" );
    query.SetGuid( "RecordingUserId", userId ).ExecuteUpdate();
    GetSession().Flush();

    GetCacheProvider().Invalidate( userId, false );
  }
}

internal sealed class ProgramLinkCleaner: ServiceBase
{
  public ProgramLinkCleaner(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Runs the constant query with the given Guid bound to RecordingUserId and flushes at once.
  /// </summary>
  public void ClearProgramLinks( Guid userId )
  {
    ISQLQuery query = GetSession().CreateSQLQuery( BelveNoConstants.SchedulingQueryRunnerRemoveGuideProgramsWithMissingRecordings );
    query.SetGuid( "RecordingUserId", userId ).ExecuteUpdate();
    GetSession().Flush();
  }
}

internal sealed class ScheduleCleanupById: ServiceBase
{
  public ScheduleCleanupById(ISessionContext context)
    : base(context)
  {
  }

  public void ClearByIdInt( int daysToKeepDeletedRecording )
  {
    ISQLQuery query = GetSession().CreateSQLQuery( BelveNoConstants.SchedulingQueryRunnerRemoveOldRecordings );
    query.SetInt32( "DaysToKeepDeletedRecording", daysToKeepDeletedRecording ).ExecuteUpdate();
    GetSession().Flush();
    // Invalidate gets Guid.Empty because no user id is bound to this query.
    GetCacheProvider().Invalidate( Guid.Empty, false );
  }
}

internal sealed class RecordingDeleter: ServiceBase
{
  public RecordingDeleter(ISessionContext context)
    : base(context)
  {
  }

  /// <summary>
  /// Does nothing when no recording has that file name.
  /// </summary>
  public void DeleteRecording( string recordingFileName, bool deleteAllRelatedFiles )
  {
    Recording recording = new RecordingFinder(GetContext()).FindRecording( recordingFileName );
    if (recording != null)
    {
      DeleteRecording( recording, deleteAllRelatedFiles );
    }
  }

  public void DeleteRecording( Recording recording, bool deleteAllRelatedFiles )
  {
    // Stopping an active capture and running the on-stop commands happen only on the first call,
    // before PendingDelete is set.
    if (recording.PendingDelete == false)
    {
      TerminateActiveRecordingIfApplicable( recording );
      DeleteRelatedProcessingCommands( recording );
    }

    // Set when any matching file fails to delete. It decides whether the row is removed now or
    // kept as PendingDelete.
    bool fileIsLocked = false;
    if (deleteAllRelatedFiles == true)
    {
      string directoryName = Path.GetDirectoryName(recording.RecordingFileName);
      string fileName = Path.GetFileName(recording.RecordingFileName);
      if (Directory.Exists(directoryName))
      {
        DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
        // For a file such as D:\Rec\Show.ts, the pattern Show* also picks up Show.nfo or Show
        // (2).ts. That is why the other names are checked against the database below.
        FileInfo[] fileInfos = directoryInfo.GetFiles(Path.GetFileNameWithoutExtension(recording.RecordingFileName) + "*");
        foreach (FileInfo fileInfo in fileInfos)
        {
          try
          {
            // The recording's own file is always attempted. Any other match is kept when a
            // Recordings row stores that exact path, so another recording that shares the prefix
            // survives.
            if (fileInfo.Name.Equals( fileName, StringComparison.CurrentCultureIgnoreCase ) == false)
            {
              if (IsDuplicateRecording( Path.Combine(directoryName, fileInfo.Name) ))
              {
                continue;
              }
            }
            File.Delete(fileInfo.FullName);
          }
          catch
          {
            // Any exception, not only a lock, marks the delete as incomplete. The remaining files
            // are still tried.
            fileIsLocked = true;
          }
        }

        // Delete the folder if possible
        if (DeleteRecordingFolderIfPossible( directoryName ))
        {
          // The folder is removed only when it was empty or held just the housekeeping file, and
          // no pending rename refers to this recording. A failing directory delete is ignored.
          if (!HasPendingRename( recording ))
          {
            try
            {
              directoryInfo.Delete();
            }
            catch
            {
            }
          }
        }
      }
    }

    // Related rows are removed only once; on a retry they are already gone.
    if (recording.PendingDelete == false)
    {
      new ProgramLinkCleaner(GetContext()).ClearProgramLinks( recording.RecordingId );

      // Remove the recording, unless a locked file keeps it as PendingDelete
      ISQLQuery query = GetSession().CreateSQLQuery( "DELETE FROM Recordings WHERE RecordingId=:RecordingId" );
      if (fileIsLocked == false)
      {
        query.SetGuid( "RecordingId", recording.RecordingId ).ExecuteUpdate();
      }

      // Remove user watched entries
      query = GetSession().CreateSQLQuery( "DELETE FROM RecordingsWatched WHERE RecordingId=:RecordingId" );
      // Watched entries are removed even when the row itself is kept as PendingDelete.
      query.SetGuid( "RecordingId", recording.RecordingId ).ExecuteUpdate();

      GetSession().Flush();
    }

    // On a first call with a locked file, the row is flagged PendingDelete and updated. A later
    // call with the flag set and no file failing deletes the entity through the session. On a
    // first call without any failure, the SQL delete has already removed the row.
    if (fileIsLocked)
    {
      if (recording.PendingDelete == false)
      {
        recording.PendingDelete = true;
        GetSession().Update(recording);
      }
    }
    else if (recording.PendingDelete)
    {
      GetSession().Delete(recording);
    }
  }

  /// <summary>
  /// True when any Recordings row stores exactly this path; the path passed in is rebuilt from the
  /// directory and file name.
  /// </summary>
  private bool IsDuplicateRecording( string recordingFileName )
  {
    IList<Recording> recordings = GetSession().CreateCriteria<Recording>()
      .Add(Restrictions.Eq("RecordingFileName", recordingFileName))
      .List<Recording>();
    return (recordings.Count > 0);
  }

  /// <summary>
  /// Only recordings active on this machine are checked. The first one whose RecordingId matches is
  /// terminated and the search stops.
  /// </summary>
  private void TerminateActiveRecordingIfApplicable( Recording recording )
  {
    // Is recording still active?
    BelveNo.DataContracts.ActiveRecording[] runningRecordings = RecorderTunerManager.GetLocalActiveRecordings();
    foreach (BelveNo.DataContracts.ActiveRecording activeRecording in runningRecordings)
    {
      if (activeRecording.RecordingId == recording.RecordingId)
      {
        new ActiveRecordingStopper(GetContext()).Terminate( activeRecording );
        return;
      }
    }
  }

  /// <summary>
  /// Only commands whose RunMode is OnRecordingStop are run, each with 5000 as the second argument
  /// to CommandRunner; other commands for the recording are left alone.
  /// </summary>
  private void DeleteRelatedProcessingCommands( Recording recording )
  {
    List<ProcessingCommand> commands = new ProcessingCommandQuery(GetContext()).GetForRecording( recording.RecordingId );
    foreach (ProcessingCommand command in commands)
    {
      if (command.RunMode == BelveNo.DataContracts.ProcessingRunMode.OnRecordingStop)
      {
        CommandRunner.RunCommand( command, 5000, recording );
      }
    }
  }

  /// <summary>
  /// Returns true for a folder with no files, or one whose only file was the housekeeping file and
  /// that file was deleted. Subfolders are not counted, and a missing folder yields false.
  /// </summary>
  private bool DeleteRecordingFolderIfPossible( string recordingFolder )
  {
    if (Directory.Exists(recordingFolder))
    {
      DirectoryInfo recordingDir = new DirectoryInfo(recordingFolder);
      FileInfo[] fileInfos = recordingDir.GetFiles();
      if (fileInfos.Length == 0)
      {
        return true;
      }
      else if (fileInfos.Length == 1)
      {
        if (fileInfos[0].Name.Equals(BelveNoConstants.BelveNoHouseKeepingFileName, StringComparison.CurrentCultureIgnoreCase))
        {
          // Just a house keeping file
          try
          {
            fileInfos[0].Delete();
            return true;
          }
          catch
          {
            // ignore
          }
        }
      }
    }
    return false;
  }

  /// <summary>
  /// True when a pending rename exists for this recording's id.
  /// </summary>
  private bool HasPendingRename( Recording recording )
  {
    return new RecordingPendingRenameQuery(GetContext()).FindPendingRename( recording.RecordingId ) != null;
  }
}
