namespace BelveNo.Recorder.DataContracts
{
   /// <summary>
   /// The EncryptionFilter defines what kind of encryption types we're interested in.
   /// </summary>
   public enum EncryptionFilter
   {
      /// <summary>
      /// Do not filter by encryption.
      /// </summary>
      Off = 0,
      Encrypted = 1,
      FreeToAir = 2
   }

   /// <summary>
   /// The ServiceFilter defines what services we're interested in, and to what level of details in the returned Service objects.
   /// </summary>
   public class ServiceFilter
   {
       /// <summary>
       /// Only VisibilityFilter gets a non-default value. EncryptionFilter starts at Off (0),
       /// CardType at null and ServiceType at its zero value.
       /// </summary>
       public ServiceFilter()
       {
           this.VisibilityFilter = DataContracts.VisibilityFilter.Visible;
       }

      public ServiceType ServiceType { get; set; }
      /// <summary>
      /// Nullable, so null can be told apart from CardType.Unknown (0).
      /// </summary>
      public CardType? CardType { get; set; }
      public EncryptionFilter EncryptionFilter { get; set; }
      public VisibilityFilter VisibilityFilter { get; set; }
   }
}
