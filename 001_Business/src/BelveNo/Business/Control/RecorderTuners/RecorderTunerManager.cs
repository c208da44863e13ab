using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.Business.Control.RecorderTuners
{
  public static class RecorderTunerManager
  {
  }
}
