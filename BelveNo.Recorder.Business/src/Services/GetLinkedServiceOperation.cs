/*
 * Loads the single service linked to a channel, together with whichever ATSC, DVB-C, DVB-S or
 * DVB-T tuning rows exist for it. The first overload opens its own database and hands it to the
 * second, which builds the query and stitches the joined rows into one Service.
 */
using System;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.DataContracts;
using NPoco;

namespace BelveNo.Recorder.Business.Services
{
  internal class GetLinkedServiceOperation: DbOperation
  {
    public Service Execute(Guid channelId)
    {
      using (var db = new Data.RecorderDatabase())
      {
        return this.Execute(db, channelId);
      }
    }

    /// <summary>
    /// The inner joins keep only services that have a link row for the channel. The left joins keep
    /// the service even when it has no row in a given tuning table.
    /// </summary>
    public Service Execute(Data.RecorderDatabase db, Guid channelId)
    {
      var sql = Sql.Builder
        .Select("Service.*, AtscTuning.*, DvbCTuning.*, DvbSTuning.*, DvbTTuning.*")
        .From("ServiceChannelLink")
        .InnerJoin("Service").On("ServiceChannelLink.ServiceId = Service.ServiceId")
        .LeftJoin("AtscTuning").On("Service.ServiceId = AtscTuning.ServiceId")
        .LeftJoin("DvbCTuning").On("Service.ServiceId = DvbCTuning.ServiceId")
        .LeftJoin("DvbSTuning").On("Service.ServiceId = DvbSTuning.ServiceId")
        .LeftJoin("DvbTTuning").On("Service.ServiceId = DvbTTuning.ServiceId")
        .Where("ServiceChannelLink.LinkedChannelId = @0", channelId);
      // For each result row, the callback receives the Service plus one object per tuning table
      // and attaches them to the Service.
      return db.Context.Fetch<Service, AtscTuning, DvbCTuning, DvbSTuning, DvbTTuning, Service>((s, at, ct, st, tt) => 
      { 
        s.AtscTuning = at;
        s.DvbCTuning = ct;
        s.DvbSTuning = st;
        s.DvbTTuning = tt;
        // SingleOrDefault returns null when the channel has no link and throws when the joins
        // produce more than one row.
        return s; }, sql).SingleOrDefault();
    }
  }
}
