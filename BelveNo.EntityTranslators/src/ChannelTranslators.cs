using System;
using System.Collections.Generic;
using System.Linq;

namespace BelveNo.EntityTranslators
{
  public static class ChannelTranslators
  {
  }
}
