namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// Live streaming mode, what streaming technology to use.
   /// </summary>
   public enum LiveStreamMode
   {
       /// <summary>
       /// Transport stream buffer.
       /// </summary>
       TsBuffer = 0,
   }
}
