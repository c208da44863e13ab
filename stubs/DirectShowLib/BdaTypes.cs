// Stand-in for DirectShowLib.BDA's tuning enums (the library is not served by any registry); the
// values are the BDA ones.
namespace DirectShowLib.BDA
{
    public enum DVBSystemType { Cable = 0, Terrestrial = 1, Satellite = 2, IsdbTerrestrial = 3, IsdbSatellite = 4 }

    public enum FECMethod { MethodNotSet = -1, MethodNotDefined = 0, Viterbi = 1, RS204_188 = 2, Ldpc = 3, Bch = 4, RS147_130 = 5 }

    public enum BinaryConvolutionCodeRate
    {
        RateNotSet = -1, RateNotDefined = 0, Rate1_2 = 1, Rate2_3 = 2, Rate3_4 = 3, Rate3_5 = 4, Rate4_5 = 5, Rate5_6 = 6,
        Rate5_11 = 7, Rate7_8 = 8, Rate1_4 = 9, Rate1_3 = 10, Rate2_5 = 11, Rate6_7 = 12, Rate8_9 = 13, Rate9_10 = 14
    }

    public enum ModulationType
    {
        ModNotSet = -1, ModNotDefined = 0, Mod16Qam = 1, Mod32Qam = 2, Mod64Qam = 3, Mod128Qam = 7, Mod256Qam = 11,
        ModQpsk = 20, ModBpsk = 21, ModOqpsk = 22, Mod8Vsb = 23, Mod16Vsb = 24, Mod8Psk = 27, ModNbcQpsk = 31, ModNbc8Psk = 32
    }

    public enum Polarisation { NotSet = -1, NotDefined = 0, LinearH = 1, LinearV = 2, CircularL = 3, CircularR = 4 }

    public enum GuardInterval { GuardNotSet = -1, GuardNotDefined = 0, Guard1_32 = 1, Guard1_16 = 2, Guard1_8 = 3, Guard1_4 = 4 }

    public enum TransmissionMode { ModeNotSet = -1, ModeNotDefined = 0, Mode2K = 1, Mode8K = 2, Mode4K = 3 }

    public enum HierarchyAlpha { HAlphaNotSet = -1, HAlphaNotDefined = 0, HAlpha1 = 1, HAlpha2 = 2, HAlpha4 = 3 }
}
