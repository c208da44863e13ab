/*
 * Loads one service by id together with the tuning rows its flags say it has, then detaches it, or
 * returns null when no service matches. The one-argument overload wraps the other in its own
 * context.
 */
using System;
using System.Linq;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Business.Services
{
  internal class GetServiceByIdOperation : DbOperation
  {
    public Service Execute(Guid serviceId)
    {
      using (var db = new RecorderTunerEntities())
      {
        return Execute(db, serviceId);
      }
    }

    public Service Execute(RecorderTunerEntities db, Guid serviceId)
    {
      var service = db.Services.SingleOrDefault(s => s.ServiceId == serviceId);
      if (service != null)
      {
        // The tunings are queried before Detach, while the service is still tied to db.
        LoadServiceTunings(db, service);
        service.Detach();
      }
      return service;
    }

    /// <summary>
    /// TuningFlags is a bit set, so a service can carry several tunings. Each set flag triggers one
    /// query on its table, and tunings whose flag is clear are not assigned. Example: Atsc|DvbS
    /// loads AtscTuning and DvbSTuning only.
    /// </summary>
    internal static void LoadServiceTunings(RecorderTunerEntities db, Service service)
    {
      if (((int)service.TuningFlags & (int)TuningFlags.Atsc) != 0)
      {
        service.AtscTuning = db.AtscTunings.SingleOrDefault(t => t.ServiceId == service.ServiceId);
      }
      if (((int)service.TuningFlags & (int)TuningFlags.DvbC) != 0)
      {
        service.DvbCTuning = db.DvbCTunings.SingleOrDefault(t => t.ServiceId == service.ServiceId);
      }
      if (((int)service.TuningFlags & (int)TuningFlags.DvbS) != 0)
      {
        service.DvbSTuning = db.DvbSTunings.SingleOrDefault(t => t.ServiceId == service.ServiceId);
      }
      if (((int)service.TuningFlags & (int)TuningFlags.DvbT) != 0)
      {
        service.DvbTTuning = db.DvbTTunings.SingleOrDefault(t => t.ServiceId == service.ServiceId);
      }
    }
  }
}
