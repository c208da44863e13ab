-- The recorder's database: one table per LINQ-to-SQL entity of BelveNo.Recorder.BusinessEntities.
CREATE TABLE [AtscTuning] (
  [AtscTuningId] UniqueIdentifier NOT NULL,
  [ServiceId] UniqueIdentifier NOT NULL,
  [Name] NVarChar(100) NOT NULL,
  [ProviderName] NVarChar(100) NOT NULL,
  [IsFreeToAir] Bit NOT NULL,
  [LogicalChannelNumber] Int,
  [ONID] Int NOT NULL,
  [TSID] Int NOT NULL,
  [SID] Int NOT NULL,
  [Frequency] Int NOT NULL,
  [PhysicalChannel] Int NOT NULL,
  [Modulation] Int NOT NULL,
  [SymbolRate] Int NOT NULL,
  [InnerFecRate] Int NOT NULL,
  [GrabEpg] Bit NOT NULL,
  [IncludeInEpg] Bit NOT NULL,
  [EpgPid] Int NOT NULL,
  [TextEncodingCodePage] Int,
  PRIMARY KEY ([AtscTuningId])
);
CREATE TABLE [Card] (
  [CardId] UniqueIdentifier NOT NULL,
  [CardNumber] Int NOT NULL,
  [CardType] Int NOT NULL,
  [Name] NVarChar(200) NOT NULL,
  [DevicePath] NVarChar(1000) NOT NULL,
  [HybridUniqueKey] UniqueIdentifier,
  [CamLimit] Int NOT NULL,
  [IsEnabled] Bit NOT NULL,
  [IsMdapiEnabled] Bit NOT NULL,
  [LowOscillatorFrequency] Int NOT NULL,
  [HighOscillatorFrequency] Int NOT NULL,
  [LnbSwitchFrequency] Int NOT NULL,
  [LnbTypeKey] UniqueIdentifier,
  [InputType] Int NOT NULL,
  PRIMARY KEY ([CardId])
);
CREATE TABLE [CardService] (
  [CardId] UniqueIdentifier NOT NULL,
  [ServiceId] UniqueIdentifier NOT NULL,
  PRIMARY KEY ([CardId], [ServiceId])
);
CREATE TABLE [CardSetting] (
  [CardId] UniqueIdentifier NOT NULL,
  [Name] NVarChar(100) NOT NULL,
  [Value] NVarChar(4000),
  PRIMARY KEY ([CardId], [Name])
);
CREATE TABLE [Configuration] (
  [ConfigKey] NVarChar(100) NOT NULL,
  [Value] NVarChar(4000) NOT NULL,
  PRIMARY KEY ([ConfigKey])
);
CREATE TABLE [DvbCTuning] (
  [DvbCTuningId] UniqueIdentifier NOT NULL,
  [ServiceId] UniqueIdentifier NOT NULL,
  [Name] NVarChar(100) NOT NULL,
  [ProviderName] NVarChar(100) NOT NULL,
  [IsFreeToAir] Bit NOT NULL,
  [LogicalChannelNumber] Int,
  [ONID] Int NOT NULL,
  [TSID] Int NOT NULL,
  [SID] Int NOT NULL,
  [Frequency] Int NOT NULL,
  [Modulation] Int NOT NULL,
  [SymbolRate] Int NOT NULL,
  [InnerFecRate] Int NOT NULL,
  [OuterFecRate] Int NOT NULL,
  [GrabEpg] Bit NOT NULL,
  [IncludeInEpg] Bit NOT NULL,
  [EpgPid] Int NOT NULL,
  [TextEncodingCodePage] Int,
  PRIMARY KEY ([DvbCTuningId])
);
CREATE TABLE [DvbSTuning] (
  [DvbSTuningId] UniqueIdentifier NOT NULL,
  [ServiceId] UniqueIdentifier NOT NULL,
  [OrbitalPosition] Int NOT NULL,
  [Name] NVarChar(100) NOT NULL,
  [ProviderName] NVarChar(100) NOT NULL,
  [IsFreeToAir] Bit NOT NULL,
  [LogicalChannelNumber] Int,
  [ONID] Int NOT NULL,
  [TSID] Int NOT NULL,
  [SID] Int NOT NULL,
  [Frequency] Int NOT NULL,
  [SignalPolarisation] Int NOT NULL,
  [Modulation] Int NOT NULL,
  [SymbolRate] Int NOT NULL,
  [InnerFecRate] Int NOT NULL,
  [IsDvbS2] Bit NOT NULL,
  [Pilot] Int NOT NULL,
  [RollOff] Int NOT NULL,
  [GrabEpg] Bit NOT NULL,
  [IncludeInEpg] Bit NOT NULL,
  [EpgPid] Int NOT NULL,
  [TextEncodingCodePage] Int,
  PRIMARY KEY ([DvbSTuningId])
);
CREATE TABLE [DvbTTuning] (
  [DvbTTuningId] UniqueIdentifier NOT NULL,
  [ServiceId] UniqueIdentifier NOT NULL,
  [Name] NVarChar(100) NOT NULL,
  [ProviderName] NVarChar(100) NOT NULL,
  [IsFreeToAir] Bit NOT NULL,
  [LogicalChannelNumber] Int,
  [ONID] Int NOT NULL,
  [TSID] Int NOT NULL,
  [SID] Int NOT NULL,
  [Frequency] Int NOT NULL,
  [Modulation] Int NOT NULL,
  [InnerFecRate] Int NOT NULL,
  [Bandwidth] Int NOT NULL,
  [LPInnerFecRate] Int NOT NULL,
  [GuardInterval] Int NOT NULL,
  [TransmissionMode] Int NOT NULL,
  [HierarchyAlpha] Int NOT NULL,
  [GrabEpg] Bit NOT NULL,
  [IncludeInEpg] Bit NOT NULL,
  [EpgPid] Int NOT NULL,
  [TextEncodingCodePage] Int,
  PRIMARY KEY ([DvbTTuningId])
);
CREATE TABLE [EpgChecksum] (
  [MD5] NVarChar(32) NOT NULL,
  [EpgTime] DateTime NOT NULL,
  PRIMARY KEY ([MD5])
);
CREATE TABLE [Satellite] (
  [SatelliteId] UniqueIdentifier NOT NULL,
  [CardId] UniqueIdentifier NOT NULL,
  [OrbitalPosition] Int NOT NULL,
  [Name] NVarChar(100) NOT NULL,
  [DiSEqC] Int,
  PRIMARY KEY ([SatelliteId])
);
CREATE TABLE [Service] (
  [ServiceId] UniqueIdentifier NOT NULL,
  [ServiceType] Int NOT NULL,
  [DisplayName] NVarChar(120) NOT NULL,
  [LogicalChannelNumber] Int,
  [Visible] Bit NOT NULL,
  [LastScanUpdateTime] DateTime NOT NULL,
  [TuningFlags] Int NOT NULL,
  [Sequence] Int NOT NULL,
  PRIMARY KEY ([ServiceId])
);
CREATE TABLE [ServiceChannelLink] (
  [ServiceId] UniqueIdentifier NOT NULL,
  [LinkedChannelId] UniqueIdentifier NOT NULL,
  [LinkedChannelName] NVarChar(200) NOT NULL,
  PRIMARY KEY ([ServiceId])
);
