using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.Business
{
  public static class LogFacade
  {
  }
}
