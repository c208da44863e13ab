/*
 * Deletes every stored EPG checksum in one transaction, then empties the in-memory checksum cache,
 * so any payload checked afterwards is treated as new.
 */
using NPoco;
using BelveNo.Recorder.Business.Common;

namespace BelveNo.Recorder.Business.Services
{
    using Data;

    internal class ClearEpgCacheOperation : DbOperation
    {
        public void Execute()
        {
            using (var db = new RecorderDatabase(true))
            {
                db.Context.DeleteWhere<EpgChecksum>(c => true);

                db.CompleteTransaction();
            }

            var checksums = IoC.Get<Components.IEpgChecksumCache>();
            checksums.Clear();
        }
    }
}
