/*
 * Reads and writes configuration settings stored as Configuration entities keyed by module and
 * key, checks a stored update manifest against the running assembly, and saves guide channels. The
 * readers fetch one Configuration row and fall back from Value to DefaultValue. The writers first
 * fold two module aliases into canonical names, then save or update through the session and notify
 * the cache only when something changed. The version check reads its XML from a setting and parses
 * it with XPath. Saving a guide channel looks it up by XMLTV id, then by name, and creates one
 * only when neither matches.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using BelveNo.DataContracts;

internal sealed partial class IntegerSettingReader : ServiceBase
{
  public Nullable<Int32> ReadIntSetting(string module, string key, bool isGlobalSetting)
  {
    // A missing or non-numeric setting comes back as an empty or unparsable string, so TryParse
    // fails and the method returns null. Invariant culture means "-5" parses but "1,000" does not.
    string sValue = (new StringSettingReader(this.GetContext())).ReadStringSetting(module, key, isGlobalSetting);
    int iValue;
    if (Int32.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
    {
      return iValue;
    }
    return null;
  }
}

internal sealed partial class StringSettingReader : ServiceBase
{
  public string ReadStringSetting(string module, string key, bool isGlobalSetting)
  {
    // A non-empty Value always wins. DefaultValue is returned only for global settings, so a
    // non-global key with an empty Value and a DefaultValue of "30" yields an empty string.
    BelveNo.BusinessEntities.Configuration config = (new ConfigurationReader(this.GetContext())).GetConfiguration(module, key);
    if (config != null)
    {
      if (!String.IsNullOrEmpty(config.Value))
      {
        return config.Value;
      }
      if (isGlobalSetting)
      {
        return config.DefaultValue;
      }
    }
    return String.Empty;
  }
}

internal sealed partial class SettingWriter : ServiceBase
{
  public void WriteSetting(string module, string key, object value)
  {
    // A null value is stored as an empty string. SaveSetting writes the text into DefaultValue,
    // not Value.
    string sValue = String.Empty;
    if (value != null)
    {
      sValue = value.ToString();
    }
    (new SettingSaver(this.GetContext())).SaveSetting(module, key, sValue);
  }
}

internal sealed partial class SettingSaver : ServiceBase
{
  public void SaveSetting(string module, string key, string defaultValue)
  {
    // Both alias checks compare case-insensitively, so either casing of an alias resolves to the
    // same stored row.
    if (module.Equals(StringLookup.Get(-2013745689), StringComparison.InvariantCultureIgnoreCase))
    {
      module = StringLookup.Get(-2013745896);
    }
    if (module.Equals(StringLookup.Get(-2013745912), StringComparison.InvariantCultureIgnoreCase))
    {
      module = StringLookup.Get(-2013745868);
    }

    BelveNo.BusinessEntities.Configuration config = (new ConfigurationReader(this.GetContext())).GetConfiguration(module, key);
    // A new row gets only DefaultValue; Value stays unset, so readers fall back to this default.
    if (config == null)
    {
      config = new BelveNo.BusinessEntities.Configuration();
      config.Module = module;
      config.ConfigKey = key;
      config.DefaultValue = defaultValue;
      config.LastModifiedTime = DateTime.Now;
      this.GetSession().Save(config);
      CacheNotifier.NotifyChanged(this.GetSession(), module, key);
    }
    else
    {
      // The write and cache notification are skipped when the default is unchanged, so repeated
      // saves cost no update.
      if (config.DefaultValue != defaultValue)
      {
        config.DefaultValue = defaultValue;
        config.LastModifiedTime = DateTime.Now;
        this.GetSession().Update(config);

        CacheNotifier.NotifyChanged(this.GetSession(), module, key);
      }
    }
  }
}

internal sealed partial class SettingUpdater : ServiceBase
{
  public void UpdateSetting(string module, string key, string value)
  {
    // Set only when a row is created or its Value changes. The cache notification and
    // ConfigurationChanged event fire only in those cases.
    bool isKeyChanged = false;

    if (module.Equals(StringLookup.Get(-2013745689), StringComparison.InvariantCultureIgnoreCase))
    {
      module = StringLookup.Get(-2013745896);
    }
    if (module.Equals(StringLookup.Get(-2013745912), StringComparison.InvariantCultureIgnoreCase))
    {
      module = StringLookup.Get(-2013745868);
    }

    BelveNo.BusinessEntities.Configuration config = (new ConfigurationReader(this.GetContext())).GetConfiguration(module, key);
    if (config == null)
    {
      config = new BelveNo.BusinessEntities.Configuration();
      config.Module = module;
      config.ConfigKey = key;
      config.Value = value;
      config.LastModifiedTime = DateTime.Now;
      this.GetSession().Save(config);
      isKeyChanged = true;
    }
    else
    {
      // This skips the write when Value is empty and the new value equals the default, so the row
      // keeps tracking DefaultValue. With Value "" and DefaultValue "10", passing "10" writes
      // nothing, while passing "20" sets Value to "20".
      if (!String.IsNullOrEmpty(config.Value) || (config.DefaultValue != value))
      {
        if (config.Value != value)
        {
          config.Value = value;
          config.LastModifiedTime = DateTime.Now;
          this.GetSession().Update(config);
          isKeyChanged = true;
        }
      }
    }

    if (isKeyChanged)
    {
      CacheNotifier.NotifyChanged(this.GetSession(), module, key);
      EventPublisher.DispatchEvent(EventKind.ConfigurationChanged, new object[] { module, key });
    }
  }
}

internal sealed partial class GuideChannelCreator : ServiceBase
{
  public Guid CreateGuideChannel(string xmlTvId, string name, BelveNo.DataContracts.ChannelType channelType)
  {
    BelveNo.BusinessEntities.GuideChannel dbChannel;

    BelveNo.BusinessEntities.GuideChannel channel = new BelveNo.BusinessEntities.GuideChannel();
    // A fresh id is always generated here with no duplicate check. GuideChannelSaver does the
    // lookup before falling back to this method.
    channel.GuideChannelId = Guid.NewGuid();
    channel.XmlTvId = xmlTvId;
    channel.Name = name;
    channel.ChannelType = channelType;
    dbChannel = channel;

    this.GetSession().Save(dbChannel);

    return dbChannel.GuideChannelId;
  }
}

internal sealed partial class CacheInvalidator : ServiceBase
{
  public void ResetCaches()
  {
    // Both caches are resolved from the container and cleared before the provider is invalidated,
    // then ProgramsChanged is dispatched with no arguments.
    BelveNo.Business.Common.IoC.Get<BelveNo.Business.Cache.IWordFragmentsCache>().Clear();
    BelveNo.Business.Common.IoC.Get<BelveNo.Business.Cache.ICreditsCache>().Clear();

    this.GetCacheProvider().Invalidate(Guid.Empty, false);
    EventPublisher.DispatchEvent(EventKind.ProgramsChanged, new object[0]);
  }
}

internal sealed partial class VersionChecker : ServiceBase
{
  public bool CheckForNewVersion(out BelveNo.DataContracts.NewVersionInfo newVersionInfo)
  {
    // Read as a non-global setting, so an empty Value gives an empty string and the parse reports
    // no new version.
    string xml = new StringSettingReader(this.GetContext()).ReadStringSetting(StringLookup.Get(-2013745896), StringLookup.Get(-2013742967), false);

    return ParseVersionInfo(xml, out newVersionInfo);
  }

  internal bool ParseVersionInfo(string xml, out BelveNo.DataContracts.NewVersionInfo newVersionInfo)
  {
    // Stays null unless a newer release is found. The return value simply reports whether it was
    // set.
    newVersionInfo = null;
    if (!String.IsNullOrEmpty(xml))
    {
      using (StringReader reader = new StringReader(xml))
      using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
      {
        XPathDocument xmlDoc = new XPathDocument(xmlReader);
        XPathNavigator navigator = xmlDoc.CreateNavigator();

        string parentNodeName = StringLookup.Get(-2013742943);

        bool checkAlternateVersions = new SettingsReader(this.GetContext()).GetBooleanValue(StringLookup.Get(-2013745896), StringLookup.Get(-2013742887), true).Value;
        // The alternate parent node is used only when it exists and either the setting is on or
        // the product version contains one of two markers.
        if (checkAlternateVersions
          || StringLookup.Get(-2013742850).Contains(StringLookup.Get(-2013742870))
          || StringLookup.Get(-2013742850).Contains(StringLookup.Get(-2013743081)))
        {
          if (navigator.SelectSingleNode(StringLookup.Get(-2013743074)) != null)
          {
            parentNodeName = StringLookup.Get(-2013743051);
          }
        }

        // Get assembly version
        string newAssemblyVersionString = GetNodeString(navigator, parentNodeName + StringLookup.Get(-2013743061));
        Version newAssemblyVersion = new Version(newAssemblyVersionString);

        Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        string currentProductVersion = StringLookup.Get(-2013742850);
        // Exactly one trailing character is dropped when the suffix matches, so the comparison
        // below ignores it.
        if (currentProductVersion.EndsWith(StringLookup.Get(-2013743016)))
        {
          currentProductVersion = currentProductVersion.Substring(0, currentProductVersion.Length - 1);
        }

        string newProductVersion = GetNodeString(navigator, parentNodeName + StringLookup.Get(-2013743040));

        int versionCompareResult = newAssemblyVersion.CompareTo(currentVersion);
        if (versionCompareResult > 0 || (versionCompareResult == 0 && currentProductVersion != newProductVersion))
        {
          newVersionInfo = new BelveNo.DataContracts.NewVersionInfo();
          newVersionInfo.AssemblyVersion = newAssemblyVersionString;
          newVersionInfo.ProductVersion = newProductVersion;
          newVersionInfo.Name = GetNodeString(navigator, parentNodeName + StringLookup.Get(-2013743026));
          newVersionInfo.Url = GetNodeString(navigator, parentNodeName + StringLookup.Get(-2013742981));
        }
      }
    }
    return (newVersionInfo != null);
  }

  private string GetNodeString(XPathNavigator navigator, string node)
  {
    // Returns an empty string, never null, when the node is absent or has no text.
    XPathNavigator yearNode = navigator.SelectSingleNode(node);
    if (yearNode != null)
    {
      if (!String.IsNullOrEmpty(yearNode.Value))
      {
        return yearNode.Value;
      }
    }
    return string.Empty;
  }
}

internal sealed partial class GuideChannelSaver : ServiceBase
{
  public Guid SaveGuideChannel(string xmlTvId, string name, BelveNo.DataContracts.ChannelType channelType)
  {
    // A match on XMLTV id wins. Name and channel type are rewritten only when the name differs, so
    // a type-only change on a matching name is not saved.
    BelveNo.BusinessEntities.GuideChannel channel = new GuideChannelByIdReader(this.GetContext()).FindGuideChannel(xmlTvId);
    if (channel != null)
    {
      if (channel.Name != name)
      {
        channel.Name = name;
        channel.ChannelType = channelType;
        new GuideChannelSaver2(this.GetContext()).SaveGuideChannel(channel);
      }
      return channel.GuideChannelId;
    }

    // When no id matches, a channel with the same name is relinked to the new XMLTV id.
    channel = new GuideChannelFinder(this.GetContext()).FindChannelByName(name);
    if (channel != null)
    {
      if (channel.XmlTvId != xmlTvId)
      {
        channel.XmlTvId = xmlTvId;
        channel.ChannelType = channelType;
        new GuideChannelSaver2(this.GetContext()).SaveGuideChannel(channel);
      }
      return channel.GuideChannelId;
    }

    // Neither lookup matched, so a new channel with a new id is created.
    return new GuideChannelCreator(this.GetContext()).CreateGuideChannel(xmlTvId, name, channelType);
  }
}
