namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// Stream type.
   /// </summary>
   public enum CardStreamType
   {
       /// <summary>
       /// Recording
       /// </summary>
       Recording = 0,

       /// <summary>
       /// Live
       /// </summary>
       Live,

       /// <summary>
       /// Epg
       /// </summary>
       Epg,

       /// <summary>
       /// Dump
       /// </summary>
       Dump,
   }
}
