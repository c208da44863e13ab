/*
 * Serializable satellite entry holding an orbital position and a name, with FullName as its
 * display text and ToString; FullName is empty when Name is null or empty.
 */
using System;
using System.Runtime.Serialization;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class SatelliteConfig
  {
    #region Variables

    [DataMember]
    private int _orbitalPosition;
    [DataMember]
    private string _name;

    #endregion

    #region Properties

    public int OrbitalPosition
    {
      get { return _orbitalPosition; }
      set { _orbitalPosition = value; }
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public string FullName
    {
      get
      {
        if (string.IsNullOrEmpty(Name))
          return string.Empty;

        // Position is in tenths: 192 with name Sat gives 19.2E Sat and -50 gives 5.0W Sat, under
        // current-culture N1 formatting; zero counts as east.
        return (Math.Abs(_orbitalPosition) / 10.0).ToString("N1") + (_orbitalPosition < 0 ? "W " : "E ") + _name;
      }
    }

    #endregion

    #region Methods

    public override string ToString()
    {
      return FullName;
    }

    #endregion
  }
} 
