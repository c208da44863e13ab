using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.Business.Common
{
  public static class PowerManagement
  {
  }
}
