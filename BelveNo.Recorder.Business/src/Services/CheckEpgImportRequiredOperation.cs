/*
 * Decides whether an EPG payload with the given MD5 needs importing, and records it so that later
 * calls with the same checksum return false. The in-memory cache is checked first. On a miss the
 * database is checked, and a new checksum is inserted and its transaction completed before it is
 * added to the cache.
 */
using System;
using NPoco;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Services
{
    using Data;

    internal class CheckEpgImportRequiredOperation : DbOperation
    {
        public bool Execute(string md5, DateTime epgTime)
        {
            var checksums = IoC.Get<IEpgChecksumCache>();
            if (checksums.Contains(md5))
            {
                return false;
            }

            using (var db = new RecorderDatabase(true))
            {
                if (db.Context.Exists<EpgChecksum>(md5))
                {
                    // A database hit is not added to the cache, so repeat checks for this checksum
                    // go back to the database.
                    return false;
                }
                else
                {
                    db.Context.Insert(new EpgChecksum { MD5 = md5, EpgTime = epgTime });
                    db.Context.CompleteTransaction();
                    checksums.Add(md5);
                    return true;
                }
            }
        }
    }
}
