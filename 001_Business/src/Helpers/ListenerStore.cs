using System;
using System.Collections.Generic;
using BelveNo.BusinessEntities;
using BelveNo.DataContracts;

internal sealed class ListenerStore : ProcessorBase
{
}
