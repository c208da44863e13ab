// Stand-in for DirectShowLib.BDA's tuning model (the library is not served by any registry):
// tuning spaces, locators and tune requests as plain objects holding the values put into them.
using System;

namespace DirectShowLib.BDA
{
    public interface ILocator
    {
        int put_CarrierFrequency(int frequency);
        int get_CarrierFrequency(out int frequency);
        int put_InnerFEC(FECMethod fec);
        int put_InnerFECRate(BinaryConvolutionCodeRate rate);
        int put_OuterFEC(FECMethod fec);
        int put_OuterFECRate(BinaryConvolutionCodeRate rate);
        int put_Modulation(ModulationType modulation);
        int put_SymbolRate(int rate);
    }

    public interface IDVBTLocator : ILocator
    {
        int put_Bandwidth(int bandwidth);
        int put_Guard(GuardInterval guard);
        int put_HAlpha(HierarchyAlpha alpha);
        int put_LPInnerFECRate(BinaryConvolutionCodeRate rate);
        int put_Mode(TransmissionMode mode);
    }

    public interface IDVBSLocator : ILocator
    {
        int put_SignalPolarisation(Polarisation polarisation);
        int put_OrbitalPosition(int position);
        int put_WestPosition(bool west);
    }

    public interface IDVBCLocator : ILocator
    {
    }

    public interface IATSCLocator : ILocator
    {
        int put_PhysicalChannel(int channel);
        int get_PhysicalChannel(out int channel);
    }

    public class DVBTLocator : LocatorBase, IDVBTLocator { }

    public class DVBSLocator : LocatorBase, IDVBSLocator { }

    public class DVBCLocator : LocatorBase, IDVBCLocator { }

    public class ATSCLocator : LocatorBase, IATSCLocator { }

    public abstract class LocatorBase
    {
        private int _frequency = -1, _channel = -1;

        public int put_CarrierFrequency(int frequency) { _frequency = frequency; return 0; }
        public int get_CarrierFrequency(out int frequency) { frequency = _frequency; return 0; }
        public int put_PhysicalChannel(int channel) { _channel = channel; return 0; }
        public int get_PhysicalChannel(out int channel) { channel = _channel; return 0; }
        public int put_InnerFEC(FECMethod fec) { return 0; }
        public int put_InnerFECRate(BinaryConvolutionCodeRate rate) { return 0; }
        public int put_OuterFEC(FECMethod fec) { return 0; }
        public int put_OuterFECRate(BinaryConvolutionCodeRate rate) { return 0; }
        public int put_Modulation(ModulationType modulation) { return 0; }
        public int put_SymbolRate(int rate) { return 0; }
        public int put_Bandwidth(int bandwidth) { return 0; }
        public int put_Guard(GuardInterval guard) { return 0; }
        public int put_HAlpha(HierarchyAlpha alpha) { return 0; }
        public int put_LPInnerFECRate(BinaryConvolutionCodeRate rate) { return 0; }
        public int put_Mode(TransmissionMode mode) { return 0; }
        public int put_SignalPolarisation(Polarisation polarisation) { return 0; }
        public int put_OrbitalPosition(int position) { return 0; }
        public int put_WestPosition(bool west) { return 0; }
    }

    public interface ITuneRequest
    {
        int put_Locator(ILocator locator);
        int get_Locator(out ILocator locator);
    }

    public interface IDVBTuneRequest : ITuneRequest
    {
        int put_ONID(int onid);
        int put_TSID(int tsid);
        int put_SID(int sid);
    }

    public class TuneRequest : IDVBTuneRequest
    {
        private ILocator _locator;

        public int put_Locator(ILocator locator) { _locator = locator; return 0; }
        public int get_Locator(out ILocator locator) { locator = _locator; return 0; }
        public int put_ONID(int onid) { return 0; }
        public int put_TSID(int tsid) { return 0; }
        public int put_SID(int sid) { return 0; }
    }

    public interface ITuningSpace
    {
        int put_UniqueName(string name);
        int put_FriendlyName(string name);
        int put__NetworkType(Guid networkType);
        int get__NetworkType(out Guid networkType);
        int put_DefaultLocator(ILocator locator);
        int get_DefaultLocator(out ILocator locator);
        int CreateTuneRequest(out ITuneRequest tuneRequest);
    }

    public interface IDVBTuningSpace : ITuningSpace
    {
        int put_SystemType(DVBSystemType systemType);
    }

    public interface IDVBSTuningSpace : IDVBTuningSpace
    {
        int put_LowOscillator(int frequency);
        int put_HighOscillator(int frequency);
        int put_LNBSwitch(int frequency);
    }

    public interface IATSCTuningSpace : ITuningSpace
    {
    }

    public class DVBTuningSpace : TuningSpaceBase, IDVBTuningSpace { }

    public class DVBSTuningSpace : TuningSpaceBase, IDVBSTuningSpace { }

    public class ATSCTuningSpace : TuningSpaceBase, IATSCTuningSpace { }

    public abstract class TuningSpaceBase
    {
        private Guid _networkType;
        private ILocator _defaultLocator;

        public int put_UniqueName(string name) { return 0; }
        public int put_FriendlyName(string name) { return 0; }
        public int put__NetworkType(Guid networkType) { _networkType = networkType; return 0; }
        public int get__NetworkType(out Guid networkType) { networkType = _networkType; return 0; }
        public int put_DefaultLocator(ILocator locator) { _defaultLocator = locator; return 0; }
        public int get_DefaultLocator(out ILocator locator) { locator = _defaultLocator; return 0; }
        public int put_SystemType(DVBSystemType systemType) { return 0; }
        public int put_LowOscillator(int frequency) { return 0; }
        public int put_HighOscillator(int frequency) { return 0; }
        public int put_LNBSwitch(int frequency) { return 0; }

        public int CreateTuneRequest(out ITuneRequest tuneRequest)
        {
            tuneRequest = new TuneRequest();
            return 0;
        }
    }
}
