/*
 * Serializable link between a core channel and a service that tracks edits: every property setter
 * except IsModified raises _isModified when the new value differs, and only IsModified can clear
 * it. The data members are the private fields, so the flag is serialized along with the values.
 */
using System;
using System.Runtime.Serialization;

namespace BelveNo.Recorder.Entities
{
  [DataContract]
  public class ChannelLinkInfo
  {
    [DataMember]
    private bool _isModified;

    [DataMember]
    private int? _lcn;
    [DataMember]
    private Guid _coreChannelId;
    [DataMember]
    private string _coreChannelName;
    [DataMember]
    private Guid _serviceId;
    [DataMember]
    private string _serviceName;
    [DataMember]
    private bool _grabEpg;
    [DataMember]
    private bool _includeInEpg;

    /// <summary>
    /// A link created empty starts out modified.
    /// </summary>
    public ChannelLinkInfo()
    {
      _isModified = true;
    }

    /// <summary>
    /// Leaves the flag false and IncludeInEpg false, so a link built from these values reads as
    /// unchanged.
    /// </summary>
    public ChannelLinkInfo(int? lcn, Guid coreChannelId, string coreChannelName, 
                           Guid serviceId, string serviceName, bool grabEpg)
    {
      _lcn = lcn;
      _coreChannelId = coreChannelId;
      _coreChannelName = coreChannelName;
      _serviceId = serviceId;
      _serviceName = serviceName;
      _grabEpg = grabEpg;
    }

    public bool IsModified
    {
      get { return _isModified; }
      set { _isModified = value; }
    }

    public int? Lcn
    {
      get { return _lcn; }
      set
      {
        // Example: Lcn 5 set to 5 keeps the flag, set to 7 raises it, and setting it back to 5
        // leaves it raised.
        _isModified |= _lcn != value;
        _lcn = value;
      }
    }

    public Guid CoreChannelId
    {
      get { return _coreChannelId; }
      set
      {
        _isModified |= _coreChannelId != value;
        _coreChannelId = value;
      }
    }

    public string CoreChannelName
    {
      get { return _coreChannelName; }
      set
      {
        // Strings compare by value, so assigning an equal string is not a change.
        _isModified |= _coreChannelName != value;
        _coreChannelName = value;
      }
    }

    public Guid ServiceId
    {
      get { return _serviceId; }
      set
      {
        _isModified |= _serviceId != value;
        _serviceId = value;
      }
    }

    public string ServiceName
    {
      get { return _serviceName; }
      set
      {
        _isModified |= _serviceName != value;
        _serviceName = value;
      }
    }

    public bool GrabEpg
    {
      get { return _grabEpg; }
      set
      {
        _isModified |= !_grabEpg.Equals(value);
        _grabEpg = value;
      }
    }

    public bool IncludeInEpg
    {
      get { return _includeInEpg; }
      set
      {
        _isModified |= !_includeInEpg.Equals(value);
        _includeInEpg = value;
      }
    }
  }
} 
