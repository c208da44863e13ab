/*
 * Describes a low-noise block converter by key, name and three integer frequencies held as plain
 * settable properties. It also provides static values for a preset Ku linear type and a separate
 * key that marks custom entries.
 */
namespace BelveNo.Recorder.DataContracts
{
   using System;

   /// <summary>
   /// Describes the Low-Noise Block (LNB) settings.
   /// </summary>
   public class LnbType
   {
      public static readonly Guid KuLinearLnbTypeKey = new Guid("0555420B-BD6C-425d-B0F5-9661805A8DCB");
      /// <summary>
      /// The double literals are converted to int at compile time: 9.75E+06 becomes 9750000,
      /// 1.06E+07 becomes 10600000 and 1.17E+07 becomes 11700000.
      /// </summary>
      public const int KuLinearLowOscillatorFrequency = (int)9.75E+06;
      public const int KuLinearHighOscillatorFrequency = (int)1.06E+07;
      public const int KuLinearLnbSwitchFrequency = (int)1.17E+07;

      public static readonly Guid CustomLnbTypeKey = new Guid("C9FA6D1E-4EF2-40c4-9F63-C4C4432FAA44");

      public Guid Key { get; set; }
      public string Name { get; set; }
      public int LowOscillatorFrequency { get; set; }
      public int HighOscillatorFrequency { get; set; }
      public int LnbSwitchFrequency { get; set; }
   }
}
