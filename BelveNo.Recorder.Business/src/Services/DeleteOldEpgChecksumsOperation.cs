/*
 * Deletes every EPG checksum whose EpgTime falls before the start of today, then completes the
 * database transaction.
 */
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using System;

namespace BelveNo.Recorder.Business.Services
{
  internal class DeleteOldEpgChecksumsOperation : DbOperation
  {
    public void Execute()
    {
      using (var db = new RecorderDatabase(true))
      {
        db.Context.DeleteWhere((EpgChecksum c) => c.EpgTime < DateTime.Today);

        db.CompleteTransaction();
      }
    }

  }
}
