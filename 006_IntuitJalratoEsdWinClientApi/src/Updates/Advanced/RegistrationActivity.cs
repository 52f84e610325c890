namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
   /// <summary>
   /// Defines the attributes of a RegistrationManager activity.
   /// </summary>
   public class RegistrationActivity : ActivityBase
   {
      /// <summary>
      /// The OS Edition details for the machine for this activity.
      /// </summary>
      public string OSEdition { get; internal set; }

      /// <summary>
      /// The OS Architecture details for the machine for this activity.
      /// </summary>
      public string OSArchitecture { get; internal set; }

      /// <summary>
      /// The locale for the machine for this activity.
      /// </summary>
      public string Locale { get; internal set; }

      /// <summary>
      /// The processor type for the machine for this activity.
      /// </summary>
      public string ProcessorType { get; internal set; }

      /// <summary>
      /// The processor count for the machine for this activity.
      /// </summary>
      public int ProcessorCount { get; internal set; }

      /// <summary>
      /// The amount of physical RAM in MBs on the machine for this activity.
      /// </summary>
      public long PhysicalRamInMB { get; internal set; }

      /// <summary>
      /// The amount of disk space in GBs on the machine for this activity.
      /// </summary>
      public long DiskSpaceInGB { get; internal set; }

      /// <summary>
      /// The Network speed in bytes per second on the machine for this activity.
      /// </summary>
      public long NetworkSpeedInBytesPerSecond { get; internal set; }

      /// <summary>
      /// The screen resolution for the machine for this activity.
      /// </summary>
      public string ScreenResolution { get; internal set; }

      /// <summary>
      /// The Windows experience index for the machine for this activity.
      /// </summary>
      public float? WindowsExperienceIndex { get; internal set; }
   }
}
