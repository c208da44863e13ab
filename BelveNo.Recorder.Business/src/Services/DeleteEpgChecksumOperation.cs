/*
 * Deletes the stored checksum that matches md5 and then removes it from the in-memory cache, so
 * the next check for that checksum reports that an import is needed.
 */
using System.Linq.Expressions;
using NPoco;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;

namespace BelveNo.Recorder.Business.Services
{
    using Data;

    internal class DeleteEpgChecksumOperation : DbOperation
    {
        public void Execute(string md5)
        {
            using (var db = new RecorderDatabase(true))
            {
                db.Context.DeleteWhere<EpgChecksum>(c => c.MD5 == md5);

                db.CompleteTransaction();
            }

            var checksums = IoC.Get<IEpgChecksumCache>();
            checksums.Remove(md5);
        }
    }
}
