/*
 * Links one card to one service by their Guid identifiers.
 */
using System;

namespace BelveNo.Recorder.Business.Data
{
  public class CardService
  {
    public Guid CardId { get; set; }
    public Guid ServiceId { get; set; }
  }
}
