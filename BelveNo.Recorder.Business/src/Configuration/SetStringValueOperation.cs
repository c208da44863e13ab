/*
 * Inserts or updates the configuration row for a key. The form without a context opens a
 * transactional context, delegates, then commits. The context overload only submits and leaves the
 * commit to its caller.
 */
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Configuration
{
    internal class SetStringValueOperation : DbOperation
    {
        public void Execute(string key, string value)
        {
            using (RecorderTunerEntities db = new RecorderTunerEntities(true))
            {
                Execute(db, key, value);
                db.CommitTransaction();
            }
        }

        public void Execute(RecorderTunerEntities db, string key, string value)
        {
            // SingleOrDefault throws if duplicate rows exist for the key.
            BelveNo.Recorder.BusinessEntities.Configuration config = db.Configurations.SingleOrDefault(c => c.ConfigKey == key);
            if (config == null)
            {
                config = new BelveNo.Recorder.BusinessEntities.Configuration()
                {
                    ConfigKey = key,
                    Value = value.ToString()
                };
                db.Configurations.InsertOnSubmit(config);
            }
            else
            {
                config.Value = value;
            }
            // Submitting here sends the insert or update right away, so later queries in the same
            // context see it.
            db.SubmitChanges();
        }

    } // class
} // namespace
