/*
 * Translates DVB-T terrestrial tuning records between DataContracts.DvbTTuning and
 * BusinessEntities.DvbTTuning. Alongside the common service fields, these records carry Bandwidth,
 * GuardInterval, HierarchyAlpha, LPInnerFecRate and TransmissionMode, and have no SymbolRate. The
 * single-object methods do the copying, and the collection methods call them for each element in
 * order. Null inputs return null, and contracts built here always report IsModified false.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class DvbTTuningTranslators
  {
    /// <summary>
    /// Returns null for null. Otherwise it returns a new entity whose properties are assigned
    /// straight from the contract, without validation or conversion.
    /// </summary>
    public static DvbTTuning ToBusinessEntity(this DataContracts.DvbTTuning toTranslate)
    {
      DvbTTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DvbTTuning();
        // These assignments and those in ToDataContract must list the same properties. A
        // terrestrial-specific field present on only one side does not survive a round trip.
        retVal.Bandwidth = toTranslate.Bandwidth;
        retVal.DvbTTuningId = toTranslate.DvbTTuningId;
        retVal.EpgPid = toTranslate.EpgPid;
        retVal.Frequency = toTranslate.Frequency;
        retVal.GrabEpg = toTranslate.GrabEpg;
        retVal.GuardInterval = toTranslate.GuardInterval;
        retVal.HierarchyAlpha = toTranslate.HierarchyAlpha;
        retVal.IncludeInEpg = toTranslate.IncludeInEpg;
        retVal.InnerFecRate = toTranslate.InnerFecRate;
        retVal.IsFreeToAir = toTranslate.IsFreeToAir;
        retVal.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
        retVal.LPInnerFecRate = toTranslate.LPInnerFecRate;
        retVal.Modulation = toTranslate.Modulation;
        retVal.Name = toTranslate.Name;
        retVal.ONID = toTranslate.ONID;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TransmissionMode = toTranslate.TransmissionMode;
        retVal.TSID = toTranslate.TSID;
      }

      return retVal;
    }

    /// <summary>
    /// Maps each contract in the list to an entity and collects the results in an EntitySet. An
    /// empty list gives an empty set, and a null list gives null.
    /// </summary>
    public static EntitySet<DvbTTuning> ToBusinessEntities(this IList<DataContracts.DvbTTuning> toTranslate)
    {
      EntitySet<DvbTTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<DvbTTuning>();
        foreach (DataContracts.DvbTTuning entityInList in toTranslate)
        {
          // Null entries in the list are handed to ToBusinessEntity as null receivers, and the
          // null result is passed to Add.
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Copies the entity back into a new contract, with the same properties as ToBusinessEntity,
    /// then sets the change flag.
    /// </summary>
    public static DataContracts.DvbTTuning ToDataContract(this DvbTTuning toTranslate)
    {
      DataContracts.DvbTTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.DvbTTuning();
        retVal.Bandwidth = toTranslate.Bandwidth;
        retVal.DvbTTuningId = toTranslate.DvbTTuningId;
        retVal.EpgPid = toTranslate.EpgPid;
        retVal.Frequency = toTranslate.Frequency;
        retVal.GrabEpg = toTranslate.GrabEpg;
        retVal.GuardInterval = toTranslate.GuardInterval;
        retVal.HierarchyAlpha = toTranslate.HierarchyAlpha;
        retVal.IncludeInEpg = toTranslate.IncludeInEpg;
        retVal.InnerFecRate = toTranslate.InnerFecRate;
        retVal.IsFreeToAir = toTranslate.IsFreeToAir;
        retVal.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
        retVal.LPInnerFecRate = toTranslate.LPInnerFecRate;
        retVal.Modulation = toTranslate.Modulation;
        retVal.Name = toTranslate.Name;
        retVal.ONID = toTranslate.ONID;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TransmissionMode = toTranslate.TransmissionMode;
        retVal.TSID = toTranslate.TSID;
        // The last assignment, so the flag reads false on return, whatever happened during the
        // earlier ones.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// Binds when the argument is statically an EntitySet. Because the exact type is a better
    /// match, the call is not ambiguous with the IList overload.
    /// </summary>
    public static List<DataContracts.DvbTTuning> ToDataContracts(this EntitySet<DvbTTuning> toTranslate)
    {
      List<DataContracts.DvbTTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.DvbTTuning>();
        foreach (DvbTTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Produces the same list as the EntitySet overload, for entities held in an ordinary list.
    /// </summary>
    public static List<DataContracts.DvbTTuning> ToDataContracts(this IList<DvbTTuning> toTranslate)
    {
      List<DataContracts.DvbTTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.DvbTTuning>();
        foreach (DvbTTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
