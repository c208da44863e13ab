namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// Lists the different error conditions that might occur, for instance during tuning.
   /// </summary>
   public enum CardError
   {
       /// <summary>
       /// Fatal is -1 and the members after None count up from 0. Inserting a member shifts every
       /// later value.
       /// </summary>
       Fatal = -1,

       None = 0,

       UnknownCard,

       InUse,

       NoSignal,

       SatelliteNotFoundOnCard,

       ProgramNotFound,

       UnknownService,

       CantTuneService,

       ServiceNotAvailableOnCard,

       ProgramIsScrambled,
   }
}
