namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// Holds info about a satellite that was configured for a certain satellite card.
   /// </summary>
   public class Satellite
   {
      /// <summary>
      /// The id of this 'Satellite' configuration object.
      /// </summary>
      public Guid SatelliteId { get; set; }

      public Guid CardId { get; set; }

      /// <summary>
      /// This is an int like SatelliteConfig.OrbitalPosition, but nothing here enforces the same
      /// times-ten convention.
      /// </summary>
      public int OrbitalPosition { get; set; }

      public string Name { get; set; }

      /// <summary>
      /// The selected DiSEqC switch port.
      /// </summary>
      public int? DiSEqC { get; set; }
   }
}
