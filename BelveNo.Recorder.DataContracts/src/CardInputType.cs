namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// The input type of a card.
   /// </summary>
   public enum CardInputType
   {
      /// <summary>
      /// Not set
      /// </summary>
      NotSet = -1,

      /// <summary>
      /// Cable
      /// </summary>
      Cable = 0,

      /// <summary>
      /// Antenna
      /// </summary>
      Antenna = 1,

      /// <summary>
      /// Satellite
      /// </summary>
      Satellite = 2
   }
}
