/*
 * Translates DVB-S satellite tuning records between the contract and entity types. Besides the
 * fields shared with the other tuning types, these records carry IsDvbS2, OrbitalPosition, Pilot,
 * RollOff and SignalPolarisation. Each direction copies the same property set by assignment.
 * Collections are converted element by element, and a null input yields null throughout. Only the
 * contract side gets IsModified, which is forced to false.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class DvbSTuningTranslators
  {
    /// <summary>
    /// Returns a new entity holding the contract's values, or null when given null. The
    /// satellite-specific fields are copied as values with no conversion or range checks, so
    /// whatever the contract holds passes through.
    /// </summary>
    public static DvbSTuning ToBusinessEntity(this DataContracts.DvbSTuning toTranslate)
    {
      DvbSTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DvbSTuning();
        // The list below must match the one in ToDataContract exactly. If a satellite-specific
        // field is omitted from either method, it is quietly reset to that type's default on a
        // round trip.
        retVal.DvbSTuningId = toTranslate.DvbSTuningId;
        retVal.EpgPid = toTranslate.EpgPid;
        retVal.Frequency = toTranslate.Frequency;
        retVal.GrabEpg = toTranslate.GrabEpg;
        retVal.IncludeInEpg = toTranslate.IncludeInEpg;
        retVal.InnerFecRate = toTranslate.InnerFecRate;
        retVal.IsDvbS2 = toTranslate.IsDvbS2;
        retVal.IsFreeToAir = toTranslate.IsFreeToAir;
        retVal.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
        retVal.Modulation = toTranslate.Modulation;
        retVal.Name = toTranslate.Name;
        retVal.ONID = toTranslate.ONID;
        retVal.OrbitalPosition = toTranslate.OrbitalPosition;
        retVal.Pilot = toTranslate.Pilot;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.RollOff = toTranslate.RollOff;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.SignalPolarisation = toTranslate.SignalPolarisation;
        retVal.SymbolRate = toTranslate.SymbolRate;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TSID = toTranslate.TSID;
      }

      return retVal;
    }

    /// <summary>
    /// Creates an EntitySet in the list's enumeration order. A null list gives null, not an empty
    /// set, so callers must tell the two apart.
    /// </summary>
    public static EntitySet<DvbSTuning> ToBusinessEntities(this IList<DataContracts.DvbSTuning> toTranslate)
    {
      EntitySet<DvbSTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<DvbSTuning>();
        foreach (DataContracts.DvbSTuning entityInList in toTranslate)
        {
          // A null element is translated via a null receiver and comes back as null, which is then
          // passed to Add.
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Converts back to the contract form, copying the same fields as ToBusinessEntity, then
    /// clearing the change flag.
    /// </summary>
    public static DataContracts.DvbSTuning ToDataContract(this DvbSTuning toTranslate)
    {
      DataContracts.DvbSTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.DvbSTuning();
        retVal.DvbSTuningId = toTranslate.DvbSTuningId;
        retVal.EpgPid = toTranslate.EpgPid;
        retVal.Frequency = toTranslate.Frequency;
        retVal.GrabEpg = toTranslate.GrabEpg;
        retVal.IncludeInEpg = toTranslate.IncludeInEpg;
        retVal.InnerFecRate = toTranslate.InnerFecRate;
        retVal.IsDvbS2 = toTranslate.IsDvbS2;
        retVal.IsFreeToAir = toTranslate.IsFreeToAir;
        retVal.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
        retVal.Modulation = toTranslate.Modulation;
        retVal.Name = toTranslate.Name;
        retVal.ONID = toTranslate.ONID;
        retVal.OrbitalPosition = toTranslate.OrbitalPosition;
        retVal.Pilot = toTranslate.Pilot;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.RollOff = toTranslate.RollOff;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.SignalPolarisation = toTranslate.SignalPolarisation;
        retVal.SymbolRate = toTranslate.SymbolRate;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TSID = toTranslate.TSID;
        // Placed after every other assignment, so the contract leaves this method reporting false.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// Selected over the IList overload whenever the argument is statically an EntitySet. Null
    /// elements become null entries.
    /// </summary>
    public static List<DataContracts.DvbSTuning> ToDataContracts(this EntitySet<DvbSTuning> toTranslate)
    {
      List<DataContracts.DvbSTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.DvbSTuning>();
        foreach (DvbSTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Covers entity lists that are not EntitySets, with the same element order and null handling.
    /// </summary>
    public static List<DataContracts.DvbSTuning> ToDataContracts(this IList<DvbSTuning> toTranslate)
    {
      List<DataContracts.DvbSTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.DvbSTuning>();
        foreach (DvbSTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
