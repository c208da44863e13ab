using System;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public class CardMappingFilter
  {
    public Guid CardId { get; set; }
    public bool Mapped { get; set; }
    public ServiceType? ServiceType { get; set; }
    public EncryptionFilter EncryptionFilter { get; set; }
    public string ServiceDisplayName { get; set; }
    public string ProviderName { get; set; }
    public int? MaxResults { get; set; }

    /// <summary>
    /// The page of MaxResults services to return, from 0.
    /// </summary>
    public int CurrentPageIndex { get; set; }

    /// <summary>
    /// Only the two text fields count. Null and "" are both empty, and CardId, Mapped, ServiceType,
    /// EncryptionFilter and MaxResults are ignored.
    /// </summary>
    public bool IsEmptyFilter
    {
      get
      {
        return (String.IsNullOrEmpty(ServiceDisplayName) && String.IsNullOrEmpty(ProviderName));
      }
    }
  }
} 
