/*
 * Service query criteria; the constructor defaults VisibilityFilter to visible services, other
 * criteria keep their type defaults and CardType stays null.
 */
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  public class ServiceFilter
  {
    public ServiceFilter()
    {
      VisibilityFilter = VisibilityFilter.VisibleServices;
    }

    public ServiceType ServiceType { get; set; }
    public CardType? CardType { get; set; }
    public EncryptionFilter EncryptionFilter { get; set; }
    public VisibilityFilter VisibilityFilter { get; set; }
  }
} 
