/*
 * Picks the file format string for a recording. A stored format is used when the given id loads
 * one; otherwise the format comes from a setting chosen by channel type.
 */
using System;

using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed partial class RecordingFileFormatResolver : ServiceBase
{
	public string ResolveFileFormat(Guid? recordingFileFormatId, ChannelType channelType, bool useAlternateFormat)
	{
		RecordingFileFormat fileFormat = null;
		if (recordingFileFormatId.HasValue)
		{
			fileFormat = new RecordingFileFormatLoader(this.GetContext()).GetRecordingFileFormat(recordingFileFormatId.Value);
		}
		// A present id that loads nothing falls back to settings, just like a null id.
		if (fileFormat != null)
		{
			return fileFormat.Format;
		}

		string settingKey;
		// Television channels pick one of two setting keys by useAlternateFormat, and every other
		// type reads a third key.
		if (channelType == ChannelType.Television)
		{
			settingKey = useAlternateFormat ? StringLookup.Get(-2013748971) : StringLookup.Get(-2013748749);
		}
		else
		{
			settingKey = StringLookup.Get(-2013748940);
		}
		return new StringSettingReader(this.GetContext()).ReadStringSetting(StringLookup.Get(-2013745896), settingKey, true);
	}
}
