using System;

namespace BelveNo.Recorder.Constants
{
    // Where files of the recorder spell one value two ways, both names stand here with one value.
    // The tuning enums take the numbers of the BDA tuning types, so that one casts to the other.

    [Flags]
    public enum CardType
    {
        Unknown = 0,
        None = Unknown,
        DvbS = 0x0001,
        DvbSatellite = DvbS,
        DvbT = 0x0002,
        DvbTerrestrial = DvbT,
        DvbC = 0x0004,
        Atsc = 0x0008,
        ATSC = Atsc,
        Analog = 0x0010
    }

    public enum CardError
    {
        Fatal = -1,
        NoError = 0,
        Success = NoError,
        Succes = NoError,
        Unknown,
        UnknownCard,
        UnknownCardId = UnknownCard,
        CardNotFound = UnknownCard,
        Card_AlreadyExists,
        CardInUse,
        SystemBusy,
        UsedForOtherTransponder,
        UnknownService,
        ServiceNotFound,
        ServiceNotAvailableOnCard,
        ServiceUnavailableOnCard = ServiceNotAvailableOnCard,
        ServiceScrambled,
        UnknownSatellite,
        NoSatelliteForOrbitalPosition,
        InvalidTuning,
        NoSignal,
        SignalNotLocked = NoSignal,
        OperationFailed,
        TimeOut
    }

    public enum CardStreamType
    {
        RecordingStream = 0,
        Recording = RecordingStream,
        LiveStream,
        Live = LiveStream,
        EpgStream,
        Epg = EpgStream,
        EpgOnly = EpgStream,
        DumpStream,
        Dump = DumpStream
    }

    public enum CardInputType
    {
        Unknown = 0,
        Antenna
    }

    public enum LiveStreamMode
    {
        TimeShift = 0,
        FastZapping
    }

    [Flags]
    public enum TuningFlags
    {
        None = 0,
        DvbS = 0x0001,
        DvbS_Available = DvbS,
        DvbT = 0x0002,
        DvbT_Available = DvbT,
        DvbC = 0x0004,
        DvbC_Available = DvbC,
        Atsc = 0x0008,
        Atsc_Available = Atsc
    }

    public enum ServiceType
    {
        None = -1,
        Television = 0,
        Tv = Television,
        Radio = 1
    }

    [Flags]
    public enum ScanTransponderMode
    {
        PatSdt = 0x0001,
        ScanOneTransponder = PatSdt,
        NitOnly = 0x0002,
        UseNit = PatSdt | NitOnly
    }

    public enum EncryptionFilter
    {
        All = 0,
        AllServices = All,
        Encrypted = 1,
        EncryptedOnly = Encrypted,
        OnlyScrambled = Encrypted,
        FreeToAirOnly = 2,
        OnlyFta = FreeToAirOnly,
        FreeToAir = FreeToAirOnly
    }

    public enum VisibilityFilter
    {
        All = 0,
        Visible = 1,
        VisibleServices = Visible,
        OnlyVisible = Visible,
        Hidden = 2,
        OnlyHidden = Hidden
    }

    public enum DeliverySystem
    {
        Satellite,
        Cable,
        Terrestrial
    }

    public enum Modulation
    {
        NotSet = -1,
        BdaModNotSet = NotSet,
        NotDefined = 0,
        ModulationType16Qam = 1,
        BdaMod16Qam = ModulationType16Qam,
        ModCoFdm16Qam = ModulationType16Qam,
        ModulationType32Qam = 2,
        BdaMod32Qam = ModulationType32Qam,
        ModulationType64Qam = 3,
        BdaMod64Qam = ModulationType64Qam,
        ModulationType128Qam = 7,
        BdaMod128Qam = ModulationType128Qam,
        ModulationType256Qam = 11,
        BdaMod256Qam = ModulationType256Qam,
        ModulationTypeQpsk = 20,
        ModQpsk = ModulationTypeQpsk,
        ModCoFdmQpsk = ModulationTypeQpsk,
        ModulationType8Vsb = 23,
        ModulationType8Psk = 27,
        Mod8psk = ModulationType8Psk,
        ModNbcQpsk = 31
    }

    public enum FecCodeRate
    {
        NotSet = -1,
        NotDefined = 0,
        BdaBcsUndefined = NotDefined,
        Rate_Auto = NotDefined,
        Rate_1_2 = 1, Rate1_2 = Rate_1_2, BdaBCC1_2 = Rate_1_2,
        Rate_2_3 = 2, Rate2_3 = Rate_2_3, BdaBCC2_3 = Rate_2_3,
        Rate_3_4 = 3, Rate3_4 = Rate_3_4, BdaBCC3_4 = Rate_3_4,
        Rate_3_5 = 4, Rate3_5 = Rate_3_5,
        Rate_4_5 = 5, Rate4_5 = Rate_4_5, BdaBCC4_5 = Rate_4_5,
        Rate_5_6 = 6, Rate5_6 = Rate_5_6, BdaBCC5_6 = Rate_5_6,
        Rate_7_8 = 8, Rate7_8 = Rate_7_8, BdaBCC7_8 = Rate_7_8,
        Rate_6_7 = 12, BdaBCC6_7 = Rate_6_7,
        Rate_8_9 = 13, Rate8_9 = Rate_8_9, BdaBCC8_9 = Rate_8_9,
        Rate_9_10 = 14, Rate9_10 = Rate_9_10, BdaBCC9_10 = Rate_9_10
    }

    public enum SignalPolarisation
    {
        NotSet = -1,
        NotDefined = 0,
        Horizontal = 1,
        LinearH = Horizontal,
        Vertical = 2,
        LinearV = Vertical,
        CircularLeft = 3,
        CircularL = CircularLeft,
        Left = CircularLeft,
        CircularRight = 4,
        CircularR = CircularRight,
        Right = CircularRight
    }

    public enum RollOff
    {
        NotSet = -1,
        NotDefined = 0,
        Automatic = NotDefined,
        Autodetect = NotDefined,
        RollOff20 = 1,
        Factor20 = RollOff20,
        TwentyPercent = RollOff20,
        RollOff25 = 2,
        Factor25 = RollOff25,
        TwentyFive = RollOff25,
        RollOff35 = 3,
        Factor35 = RollOff35,
        ThirtyFive = RollOff35
    }

    public enum Pilot
    {
        NotSet = -1,
        NotDefined = 0,
        Autodetect = NotDefined,
        Off = 1,
        On = 2
    }

    public enum GuardInterval
    {
        NotSet = -1,
        NotDefined = 0,
        GuardInterval1_32 = 1,
        GuardInterval1_16 = 2,
        GuardInterval1_8 = 3,
        GuardInterval1_4 = 4
    }

    public enum TransmissionMode
    {
        NotSet = -1,
        NotDefined = 0,
        TransmissionMode2k = 1,
        TransmissionMode8k = 2,
        TransmissionMode4k = 3
    }

    public enum HAlpha
    {
        NotSet = -1,
        NotDefined = 0,
        HAlpha1 = 1,
        HAlpha2 = 2,
        HAlpha4 = 3
    }
}
