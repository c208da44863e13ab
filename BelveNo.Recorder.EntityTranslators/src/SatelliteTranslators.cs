/*
 * Translates satellite definitions between the contract and entity types. A satellite carries
 * CardId, DiSEqC, Name, OrbitalPosition and SatelliteId, and both directions copy these same
 * properties. Null inputs produce null, collections keep their element order, and created
 * contracts are marked unmodified.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class SatelliteTranslators
  {
    /// <summary>
    /// Copies the contract's values into a new entity, or returns null when given null.
    /// </summary>
    public static Satellite ToBusinessEntity(this DataContracts.Satellite toTranslate)
    {
      Satellite retVal = null;

      if (toTranslate != null)
      {
        retVal = new Satellite();
        retVal.CardId = toTranslate.CardId;
        retVal.DiSEqC = toTranslate.DiSEqC;
        retVal.Name = toTranslate.Name;
        retVal.OrbitalPosition = toTranslate.OrbitalPosition;
        retVal.SatelliteId = toTranslate.SatelliteId;
      }

      return retVal;
    }

    /// <summary>
    /// A null list gives null. Otherwise, each contract is translated in order into a new
    /// EntitySet, with null elements passed through as null.
    /// </summary>
    public static EntitySet<Satellite> ToBusinessEntities(this IList<DataContracts.Satellite> toTranslate)
    {
      EntitySet<Satellite> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<Satellite>();
        foreach (DataContracts.Satellite entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Reverse of ToBusinessEntity. A property added to Satellite must be copied here too, or it is
    /// lost on a round trip.
    /// </summary>
    public static DataContracts.Satellite ToDataContract(this Satellite toTranslate)
    {
      DataContracts.Satellite retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.Satellite();
        retVal.CardId = toTranslate.CardId;
        retVal.DiSEqC = toTranslate.DiSEqC;
        retVal.Name = toTranslate.Name;
        retVal.OrbitalPosition = toTranslate.OrbitalPosition;
        retVal.SatelliteId = toTranslate.SatelliteId;
        // Set after the copied properties, so the contract reports false on return, even if the
        // entity came from a modified contract.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// Used when the argument is statically an EntitySet. The output list follows the set's
    /// enumeration order.
    /// </summary>
    public static List<DataContracts.Satellite> ToDataContracts(this EntitySet<Satellite> toTranslate)
    {
      List<DataContracts.Satellite> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.Satellite>();
        foreach (Satellite entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Same conversion for an ordinary list of entities. Null entries remain null in the output.
    /// </summary>
    public static List<DataContracts.Satellite> ToDataContracts(this IList<Satellite> toTranslate)
    {
      List<DataContracts.Satellite> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.Satellite>();
        foreach (Satellite entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
