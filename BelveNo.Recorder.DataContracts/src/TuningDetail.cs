namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// Indicate inner forward error correction code rates used, whereas ECCR refers to the forward error correction of internal (start to end
   /// transmission) stream.
   /// </summary>
   public enum FecCodeRate
   {
      /// <summary>
      /// NotSet is -1 and NotDefined is 0, so an uninitialised field reads RateNotDefined, not
      /// RateNotSet.
      /// </summary>
      RateNotSet = -1,

      RateNotDefined,

      Rate1_2,

      Rate2_3,

      Rate3_4,

      /// <summary>
      /// Values are ordinal, not sorted by rate: Rate3_5 = 4 follows Rate3_4 = 3.
      /// </summary>
      Rate3_5,

      Rate4_5,

      Rate5_6,

      Rate5_11,

      Rate7_8,

      Rate1_4,

      Rate1_3,

      Rate2_5,

      Rate6_7,

      Rate8_9,

      Rate9_10,

      RateMax,
   }

   /// <summary>
   /// For Data modulated carrier the guard interval is used.
   /// </summary>
   public enum GuardInterval
   {
      /// <summary>
      /// Same pattern as FecCodeRate: a default field is GuardNotDefined (0), not GuardNotSet (-1).
      /// </summary>
      GuardNotSet = -1,

      GuardNotDefined,

      Guard1_32,

      Guard1_16,

      Guard1_8,

      Guard1_4,

      GuardMax,
   }

   /// <summary>
   /// Hierarchy alpha definition is used to identify the hierarchical stream quality.
   /// </summary>
   public enum HAlpha
   {
      /// <summary>
      /// Default field value is HAlphaNotDefined (0). HAlphaNotSet must be assigned explicitly.
      /// </summary>
      HAlphaNotSet = -1,

      HAlphaNotDefined,

      HAlpha1,

      HAlpha2,

      HAlpha4,

      HAlphaMax,
   }
}
