/*
 * Wraps a data-contract Service for channel lists. It exposes the service's fields and the name
 * and provider of each of its four tuning kinds, with an empty string where that tuning is
 * missing. ProviderName picks one provider across the tunings, HasTuningDetails reports whether
 * any tuning exists, and the linked-channel getters read an optional channel link. The
 * LinkedChannel flags and CoreChannelGroupName are only held here for the caller to set and read.
 * ToUiServiceList wraps each service in list order.
 */
using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.UI.Process
{
  public class UiService
  {
    public UiService(Recorder.DataContracts.Service service)
    {
      Service = service;

      // LinkedChannelMustBeCreated is not set here and starts as false.
      LinkedChannelIsUpdated = false;
      LinkedChannelIsDeleted = false;
      CoreChannelGroupName = String.Empty;
    }

    public Recorder.DataContracts.Service Service { get; private set; }

    public Guid ServiceId
    {
      get { return Service.ServiceId; }
    }

    public ServiceType ServiceType
    {
      get { return Service.ServiceType; }
    }

    public int? LogicalChannelNumber
    {
      get { return Service.LogicalChannelNumber; }
    }

    public String DisplayName
    {
      get { return Service.DisplayName; }
      set { Service.DisplayName = value; }
    }

    public String ProviderName
    {
      get
      {
        // Checks DVB-S, DVB-T, DVB-C and ATSC in that order, and the first non-empty provider
        // wins. Each getter returns an empty string when its tuning is null. So a service with
        // only a DVB-T tuning whose provider is "Prov" gives "Prov", and a service with no tunings
        // gives an empty string.
        if (!String.IsNullOrEmpty(DvbSProviderName))
        {
          return DvbSProviderName;
        }
        else if (!String.IsNullOrEmpty(DvbTProviderName))
        {
          return DvbTProviderName;
        }
        else if (!String.IsNullOrEmpty(DvbCProviderName))
        {
          return DvbCProviderName;
        }
        else if (!String.IsNullOrEmpty(AtscProviderName))
        {
          return AtscProviderName;
        }
        return String.Empty;
      }
    }

    public TuningFlags TuningFlags
    {
      get { return Service.TuningFlags; }
    }

    public bool HasTuningDetails
    {
      get
      {
        // True when at least one of the four tunings is set.
        return Service.AtscTuning != null
               || Service.DvbCTuning != null
               || Service.DvbSTuning != null
               || Service.DvbTTuning != null;
      }
    }

    public String AtscServiceName
    {
      get
      {
        if (Service.AtscTuning != null)
        {
          return Service.AtscTuning.Name;
        }
        return String.Empty;
      }
    }

    public String AtscProviderName
    {
      get
      {
        if (Service.AtscTuning != null)
        {
          return Service.AtscTuning.ProviderName;
        }
        return String.Empty;
      }
    }

    public String DvbCServiceName
    {
      get
      {
        if (Service.DvbCTuning != null)
        {
          return Service.DvbCTuning.Name;
        }
        return String.Empty;
      }
    }

    public String DvbCProviderName
    {
      get
      {
        if (Service.DvbCTuning != null)
        {
          return Service.DvbCTuning.ProviderName;
        }
        return String.Empty;
      }
    }

    public String DvbSServiceName
    {
      get
      {
        if (Service.DvbSTuning != null)
        {
          return Service.DvbSTuning.Name;
        }
        return String.Empty;
      }
    }

    public String DvbSProviderName
    {
      get
      {
        if (Service.DvbSTuning != null)
        {
          return Service.DvbSTuning.ProviderName;
        }
        return String.Empty;
      }
    }

    public String DvbTServiceName
    {
      get
      {
        if (Service.DvbTTuning != null)
        {
          return Service.DvbTTuning.Name;
        }
        return String.Empty;
      }
    }

    public String DvbTProviderName
    {
      get
      {
        if (Service.DvbTTuning != null)
        {
          return Service.DvbTTuning.ProviderName;
        }
        return String.Empty;
      }
    }

    public Guid? LinkedChannelId
    {
      get
      {
        // Returns null when the service has no channel link, unlike the tuning getters, which
        // return an empty string.
        if (Service.ServiceChannelLink != null)
        {
          return Service.ServiceChannelLink.LinkedChannelId;
        }
        return null;
      }
    }

    public String LinkedChannelName
    {
      get
      {
        if (Service.ServiceChannelLink != null)
        {
          return Service.ServiceChannelLink.LinkedChannelName;
        }
        return null;
      }
    }

    public bool LinkedChannelIsUpdated { get; set; }

    public bool LinkedChannelIsDeleted { get; set; }

    public bool LinkedChannelMustBeCreated { get; set; }

    public String CoreChannelGroupName { get; set; }

    #region Static methods

    public static IList<UiService> ToUiServiceList(IList<Recorder.DataContracts.Service> services)
    {
      List<UiService> result = new List<UiService>();
      foreach (Recorder.DataContracts.Service service in services)
      {
        result.Add(new UiService(service));
      }
      return result;
    }

    #endregion
  }
}
