/*
 * Returns the services that the linked services cache marks for grabbing. Each service gets the
 * one tuning row that matches its tuner input type, read from a new database context that is
 * disposed of before the list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelveNo.DataContracts;
using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Components;
using BelveNo.Recorder.Business.RecorderTuner;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.Business.Services
{
  class GetServicesToGrabByCardTypeOperation : DbOperation
  {
    public List<Service> Execute()
    {
      using (var db = new RecorderTunerEntities(true))
      {
        var services = LinkedServicesCache.GetServicesToGrabByCardType();

        foreach(var s in services)
        {
          // Each cached service is detached before a tuning row from this context is assigned to
          // it.
          s.Detach();
          // Input types other than the four listed get no tuning row. Single throws if a service
          // has no row, or more than one, in the table for its type.
          switch (s.TuningDetail.TuningSource)
          {
            case TunerInputType.DVBS:
              s.DvbSTuning = db.DvbSTunings.Single(t => t.ServiceId == s.ServiceId);
              break;
            case TunerInputType.DVBC:
              s.DvbCTuning = db.DvbCTunings.Single(t => t.ServiceId == s.ServiceId);
              break;
            case TunerInputType.DVBT:
              s.DvbTTuning = db.DvbTTunings.Single(t => t.ServiceId == s.ServiceId);
              break;
            case TunerInputType.ATSC:
              s.AtscTuning = db.AtscTunings.Single(t => t.ServiceId == s.ServiceId);
              break;
          }
        }

        return services;
      }
    }
  }
}
