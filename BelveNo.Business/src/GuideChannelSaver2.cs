/*
 * Saves a guide channel through the base class's session and returns the same instance. An empty
 * id marks a new channel, which gets a fresh Guid and is inserted; any other id is treated as an
 * update.
 */
using BelveNo.Business.Common;
using BelveNo.BusinessEntities;
using GuideChannel = BelveNo.BusinessEntities.GuideChannel;
using BelveNo.DataContracts;
using NHibernate.Criterion;
using BelveNo.DataAccess;
using System;

internal sealed class GuideChannelSaver2 : ServiceBase
{   
         public GuideChannelSaver2(ISessionContext context)
           : base(context)
         {
         }

         
      public GuideChannel SaveGuideChannel(GuideChannel guideChannel)
        {
            if (guideChannel.GuideChannelId == Guid.Empty)
            {
                //This is an insert
                guideChannel.GuideChannelId = Guid.NewGuid();
                // The id is assigned before Save, so the returned object already carries its new
                // key.
                base.GetSession().Save(guideChannel);
            }
            else
            {
                //This is an update
                base.GetSession().Update(guideChannel);
            }
            return guideChannel;
        }
}
