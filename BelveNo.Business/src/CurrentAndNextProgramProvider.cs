/*
 * Turns channels into current-and-next entries. Each channel is translated, paired by position
 * with an optional live state, and then filled from one guide program query covering the next
 * twelve hours. All overloads build a channel list and hand it to the list overload, which returns
 * one entry per channel in input order.
 */
using BelveNo.Business.Common;
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using BelveNo.DataContracts;
using BelveNo.Common;
using BelveNo.EntityTranslators;
using Channel = BelveNo.BusinessEntities.Channel;

internal sealed class CurrentAndNextProgramProvider : ServiceBase
{
    public CurrentAndNextProgramProvider(ISessionContext context)
      : base(context)
    {
    }

    public CurrentAndNextProgram GetCurrentAndNext(Guid channelId, bool includeLiveState, LiveStream liveStream)
    {
        Channel channel = new ChannelByIdQuery(GetContext()).GetChannel(channelId);
        if (channel != null)
        {
            return GetCurrentAndNext(channel, includeLiveState, liveStream);
        }
        // An unknown id yields null rather than an entry with an empty channel.
        return null;
    }

    public CurrentAndNextProgram GetCurrentAndNext(Channel channel, bool includeLiveState, LiveStream liveStream)
    {
        List<Channel> channels = new List<Channel>();
        channels.Add(channel);
        // Indexing [0] relies on the list overload adding exactly one entry per channel, and this
        // list holds exactly one channel.
        return GetCurrentAndNext(channels, includeLiveState, liveStream)[0];
    }

    public List<CurrentAndNextProgram> GetCurrentAndNext(Guid[] channelIds, bool visibleOnly, bool includeLiveState, LiveStream liveStream)
    {
        List<Channel> channels = new List<Channel>();
        foreach (Guid channelId in channelIds)
        {
            Channel channel = new ChannelByIdQuery(GetContext()).GetChannel(channelId);
            // Unknown ids are dropped without notice, and so are hidden channels when visibleOnly
            // is set. The result can therefore be shorter than channelIds, and its positions need
            // not match.
            if (channel != null && 
                (!visibleOnly || channel.VisibleInGuide))
            {
                channels.Add(channel);
            }
        }
        return GetCurrentAndNext(channels, includeLiveState, liveStream);
    }

    public List<CurrentAndNextProgram> GetCurrentAndNext(List<Channel> channels, bool includeLiveState, LiveStream liveStream)
    {
        List<Guid> guideChannelIds = new List<Guid>();

        // Stays empty unless includeLiveState is set, in which case every channel below falls back to
        // Tunable.
        List<ChannelLiveState> liveStates = new List<ChannelLiveState>();
        if (includeLiveState)
        {
            liveStates = new ChannelLiveStateProvider().GetLiveStates(channels, liveStream);
        }

        List<CurrentAndNextProgram> currentAndNexts = new List<CurrentAndNextProgram>();
        int currentIndex = 0;
        foreach (Channel channel in channels)
        {
            CurrentAndNextProgram currentAndNext = new CurrentAndNextProgram();
            currentAndNext.Channel = ChannelTranslators.ToDataContract(channel);
            currentAndNexts.Add(currentAndNext);

            if (channel.GuideChannelId != null)
            {
                guideChannelIds.Add(channel.GuideChannelId.Value);
            }

            currentIndex++;
            // Live states are matched by position: with three channels and two states, channels
            // one and two get states[0] and states[1], and channel three gets Tunable.
            if (currentIndex <= liveStates.Count)
            {
                currentAndNext.LiveState = liveStates[currentIndex - 1];
            }
            else
            {
                currentAndNext.LiveState = ChannelLiveState.Tunable;
            }
        }

        ICriteria criteria = GetSession().CreateCriteria(typeof(BelveNo.BusinessEntities.GuideProgram));
        // With more than 30 guide channel ids no channel filter is added. The query then returns
        // programs of every guide channel in the window, and the loop below ignores those no entry
        // matches.
        if (guideChannelIds.Count <= 30)
        {
            Disjunction orClause = Restrictions.Disjunction();
            guideChannelIds.ForEach(id => orClause.Add(Restrictions.Eq("GuideChannelId", id)));
            criteria = criteria.Add(orClause);
        }
        DateTime now = DateTime.UtcNow;
        // Keeps non-generic programs that have not ended and start no later than twelve hours from
        // now. At 10:00 that means a stop after 10:00 and a start up to 22:00, ordered by start.
        ICriteria fullCriteria = criteria
            .Add(Restrictions.Gt("StopTimeUtc", now))
            .Add(Restrictions.Le("StartTimeUtc", now.AddHours(12)))
            .Add(Restrictions.Eq("IsGeneric", false))
            .AddOrder(Order.Asc("StartTimeUtc"));
        IList<GuideProgramSummary> programSummaries = fullCriteria.SetProjection(GuideProgramProjection.GuideProgramSummaryProjection())
            .SetResultTransformer(Transformers.AliasToBean<GuideProgramSummary>())
            .SetTimeout(300)
            .List<GuideProgramSummary>();
        // Every summary is tested against every entry, so two channels sharing one guide channel
        // each receive the same program.
        foreach (GuideProgramSummary programSummary in programSummaries)
        {
            foreach (CurrentAndNextProgram currentAndNext in currentAndNexts)
            {
                if (currentAndNext.Channel.GuideChannelId != null && currentAndNext.Channel.GuideChannelId.Value == programSummary.GuideChannelId)
                {
                    // Started programs fill Current first, and Next if a second one has also
                    // started. The first program not yet started fills Next, and after that the
                    // entry takes nothing more. At 10:00, with A 09:00–11:00 and B 11:00–12:00, A
                    // becomes Current and B becomes Next; if nothing has started, Current stays
                    // null.
                    if (programSummary.StartTimeUtc <= DateTime.UtcNow &&
                        currentAndNext.Next == null)
                    {
                        if (currentAndNext.Current == null)
                        {
                            currentAndNext.Current = programSummary;
                        }
                        else
                        {
                            currentAndNext.Next = programSummary;
                        }
                    }
                    else if (currentAndNext.Next == null)
                    {
                        currentAndNext.Next = programSummary;
                    }
                }
            }
        }
        return currentAndNexts;
    }
}
