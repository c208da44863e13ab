/*
 * Gives each card type its BDA graph. The generic argument names the graph class, which is built
 * with its parameterless constructor unless a virtual graph is requested.
 */
using System.Collections.Generic;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Graph;

namespace BelveNo.Recorder.Card.Cards
{
  internal abstract class CardBase<TGraph> : CardBase
      where TGraph : IBdaGraph, new()
  {
    #region ctor

    internal CardBase(BelveNo.Recorder.DataContracts.Card card, List<BelveNo.Recorder.DataContracts.CardSetting> settings, List<BdaDeviceInfo> allDevices, bool useVirtualGraph)
      : base(card, settings)
    {
      // useVirtualGraph overrides TGraph, so any card type then gets a VirtualDvbSGraph.
      if(useVirtualGraph)
      {
        BdaGraph = new VirtualDvbSGraph();
      }
      else
      {
        BdaGraph = new TGraph();
      }
      // Runs only after BdaGraph is assigned, handing the graph this card plus its settings and
      // devices.
      BdaGraph.Initialize(this, card, settings, allDevices);
    }

    #endregion
  }
}
