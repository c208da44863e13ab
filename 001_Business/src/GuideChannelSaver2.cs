using BelveNo.BusinessEntities;
using BelveNo.DataContracts;
using NHibernate.Criterion;
using BelveNo.DataAccess;
using System;

internal sealed class GuideChannelSaver2 : ServiceBase
{   
         
      public GuideChannel SaveGuideChannel(GuideChannel guideChannel)
        {
            // Guid.Empty marks a channel not yet stored; a fresh id is assigned before saving, and
            // the same object is returned carrying it.
            if (guideChannel.GuideChannelId == Guid.Empty)
            {
                //This is an insert
                guideChannel.GuideChannelId = Guid.NewGuid();
                base.UnitOfWork.Save(guideChannel);
            }
            else
            {
                //This is an update
                base.UnitOfWork.Update(guideChannel);
            }
            return guideChannel;
        }
}
