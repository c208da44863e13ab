using BelveNo.Business.Common;

// The parts of the partial classes that hold their constructors.

internal sealed partial class CacheInvalidator
{
  public CacheInvalidator(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelCreator
{
  public ChannelCreator(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelGroupQuery
{
  public ChannelGroupQuery(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelGuideAssigner
{
  public ChannelGuideAssigner(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class ChannelQuery
{
  public ChannelQuery(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class GuideChannelCreator
{
  public GuideChannelCreator(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class GuideChannelSaver
{
  public GuideChannelSaver(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class IntegerSettingReader
{
  public IntegerSettingReader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class LastWatchedPositionReader
{
  public LastWatchedPositionReader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class LatestOutboxLoader
{
  public LatestOutboxLoader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class MailNotifier
{
  public MailNotifier(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class RecordingByIdLoader
{
  public RecordingByIdLoader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class RecordingFileFormatResolver
{
  public RecordingFileFormatResolver(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class RecordingFinder
{
  public RecordingFinder(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class SettingSaver
{
  public SettingSaver(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class SettingUpdater
{
  public SettingUpdater(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class SettingWriter
{
  public SettingWriter(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class StringSettingReader
{
  public StringSettingReader(ISessionContext context)
    : base(context)
  {
  }
}

internal sealed partial class VersionChecker
{
  public VersionChecker(ISessionContext context)
    : base(context)
  {
  }
}
