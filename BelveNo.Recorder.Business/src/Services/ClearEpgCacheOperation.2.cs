/*
 * Deletes every stored EPG checksum row in one committed SQL statement, then empties the in-memory
 * checksum cache.
 */
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
  internal class ClearEpgCacheOperation : DbOperation
  {
    public void Execute()
    {
      using (RecorderTunerEntities db = new RecorderTunerEntities(true))
      {
        using (System.Data.Common.DbCommand command = db.Connection.CreateCommand())
        {
          command.CommandText = "DELETE FROM [EpgChecksum]";
          command.ExecuteScalar();
          db.CommitTransaction();
        }
      }
      // This runs only after the commit, so if the delete throws, the in-memory cache is left
      // unchanged.
      IoC.Get<Components.IEpgChecksumCache>().Clear();
    }
  }
}
