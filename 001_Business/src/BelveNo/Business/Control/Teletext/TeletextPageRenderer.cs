using System;
using System.Collections.Generic;
using BelveNo.DataContracts;

namespace BelveNo.Business.Control.Teletext
{
  public class TeletextPageRenderer
  {
  }
}
