/*
 * Deletes every EPG checksum row whose EpgTime falls before midnight today, so a checksum from
 * 23:00 yesterday goes and one from 00:00 today stays, then submits and commits.
 */
using System;
using System.Linq;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
    internal class DeleteOldEpgChecksumsOperation : DbOperation
    {
        public void Execute()
        {
            using (var db = new RecorderTunerEntities(true))
            {
                db.EpgChecksums.DeleteAllOnSubmit(
                    db.EpgChecksums.Where(c => (c.EpgTime < DateTime.Today)));
                db.SubmitChanges();
                db.CommitTransaction();
            }
        }
    }
}
