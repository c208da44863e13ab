namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// Describes the possible outcomes from connecting to the service.
   /// </summary>
   public enum ConnectionResult
   {
      /// <summary>
      /// Setting up a connection with the service host succeeded.
      /// </summary>
      Success,
   }

   /// <summary>
   /// [Flags] lets values combine, e.g. DvbS | DvbC = 5. Each member must stay a distinct power of
   /// two, or combined values become ambiguous.
   /// </summary>
   [Flags()]
   public enum CardType
   {
      Unknown = 0,

      DvbS = 0x0001,

      DvbT = 0x0002,

      DvbC = 0x0004,

      Atsc = 0x0008,
   }
}
