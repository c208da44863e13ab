/*
 * Tracks imported EPG checksums in an in-memory cache and in the tuner database, so a caller can
 * tell whether EPG data with a given MD5 still needs importing. The check operation records a new
 * checksum in both stores, and the delete operation removes it from both.
 */
using System;
using System.Linq;

using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
  internal class CheckEpgImportRequiredOperation : DbOperation
  {
    public bool Execute(string md5, DateTime epgTime)
    {
      bool doImport = false;

      IEpgChecksumCache epgChecksumCache = IoC.Get<IEpgChecksumCache>();
      // A cache miss still falls back to the database. A database hit returns false without adding
      // the checksum to the cache, so later calls query the database again.
      if (!epgChecksumCache.Contains(md5))
      {
        // Final check: was it already in the database?
        using (var tunerdb = new RecorderTunerEntities(true))
        {
          if (!tunerdb.EpgChecksums.Any(c => c.MD5 == md5))
          {
            tunerdb.EpgChecksums.InsertOnSubmit(new EpgChecksum {MD5 = md5, EpgTime = epgTime});
            tunerdb.SubmitChanges();
            tunerdb.CommitTransaction();
            // The cache is updated only after the commit, so an insert that fails never marks the
            // checksum as imported.
            epgChecksumCache.Add(md5);
            doImport = true;
          }
        }
      }
      return doImport;
    }
  }

  internal class DeleteEpgChecksumOperation : DbOperation
  {
    public void Execute(string md5)
    {
      using (RecorderTunerEntities tunerdb = new RecorderTunerEntities(true))
      {
        EpgChecksum checksum = tunerdb.EpgChecksums.Where(c => c.MD5 == md5).FirstOrDefault();
        if (checksum != null)
        {
          tunerdb.EpgChecksums.DeleteOnSubmit(checksum);
          tunerdb.SubmitChanges();
        }
        tunerdb.CommitTransaction();
      }
      IoC.Get<IEpgChecksumCache>().Remove(md5);
    }
  }
}
