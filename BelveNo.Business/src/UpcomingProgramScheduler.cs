/*
 * Builds the list of upcoming recordings for a schedule, either from a fixed manual time slot or
 * by querying guide programs that match the schedule's rules. A manual rule selects the manual
 * path: it resolves one channel, creates one entry or repeats it over a 15-day window by weekday,
 * then applies cancellations. Otherwise GetGuideUpcomingPrograms turns each rule into query text
 * in the Criteria and Where builders, with values stored as named parameters in typed
 * dictionaries. It runs the query under the cache provider's SyncLock, expands each guide program
 * to its matching channels, and filters by time of day, end time, cancellations and earlier
 * recordings. The builders and parameter dictionaries are instance state reset at the start of
 * each guide query, so text and parameter names must be produced within one call, and default
 * pre/post seconds and overrides are cached per instance after first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using BelveNo.Business.Common;
using BelveNo.DataContracts;

using NHibernate;
using NHibernate.Criterion;

using Channel = BelveNo.BusinessEntities.Channel;
using GuideProgram = BelveNo.BusinessEntities.GuideProgram;
using Schedule = BelveNo.BusinessEntities.Schedule;
using ScheduleCancellation = BelveNo.BusinessEntities.ScheduleCancellation;
using ScheduleRecordedProgram = BelveNo.BusinessEntities.ScheduleRecordedProgram;
using UpcomingProgramOverrides = BelveNo.BusinessEntities.UpcomingProgramOverrides;

internal sealed partial class UpcomingProgramScheduler : ServiceBase
{
    #region Variables

    /// <summary>
    /// Margin of 1.5 hours used in several places: the around-time window is widened by it on both
    /// sides, the query's lower bound is UtcNow minus it, FilterAroundTime moves programs this
    /// close to midnight to the neighbouring day, and (int)(1.5 + 0.5) = 2 whole hours is the
    /// near-midnight threshold in AddOnDateToWhere and AddDaysOfWeekToWhere.
    /// </summary>
    private const double HoursLateEarly = 1.5;

    /// <summary>
    /// Holds the leading query text, and it gains extra alias clauses from the word-index and
    /// credits rules; GetGuideUpcomingPrograms concatenates it with Where in that order to form the
    /// query.
    /// </summary>
    private StringBuilder Criteria;
    /// <summary>
    /// Holds the condition text; every Add...Criteria and Add...ToWhere helper appends to it, and
    /// several trim a trailing separator with Remove before closing their group.
    /// </summary>
    private StringBuilder Where;

    /// <summary>
    /// Numbers generated parameter names and is reset per query by ResetParameters, unlike
    /// _aliasCount, which ResetParameters leaves alone, so alias numbers keep rising on a reused
    /// instance.
    /// </summary>
    private int _paramsCount;
    private int _aliasCount;
    /// <summary>
    /// Loaded on the first FindUpcomingProgramOverrides call and kept for the life of the instance.
    /// </summary>
    private List<UpcomingProgramOverrides> _upcomingOverrides;
    /// <summary>
    /// Global setting values read once per instance and reused when neither the schedule nor the
    /// channel sets its own value.
    /// </summary>
    private int? _defaultPreRecordSeconds;
    private int? _defaultPostRecordSeconds;
    /// <summary>
    /// Parameter values keyed by generated name and split by type so AddCriteriaParams can call the
    /// matching typed setter; because one counter names all of them, a name appears in only one
    /// dictionary.
    /// </summary>
    private Dictionary<string, Guid> _guidsParams = new Dictionary<string, Guid>();
    private Dictionary<string, int> _intsParams = new Dictionary<string, int>();
    private Dictionary<string, string> _stringsParams = new Dictionary<string, string>();
    private Dictionary<string, DateTime> _dateTimesParams = new Dictionary<string, DateTime>();
    private Dictionary<string, ICollection> _listParams = new Dictionary<string, ICollection>();

    #endregion

    #region Constructors

    public UpcomingProgramScheduler(ISessionContext sessionContext)
        : base(sessionContext)
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Returns an empty list for a null schedule. A manual-schedule rule takes precedence over
    /// every guide rule, and cancelAlreadyQueued only affects the guide path. Cancelled entries are
    /// built with a flag and reason and are dropped here only when includeCancelled is false.
    /// </summary>
    public List<UpcomingProgram> GetUpcomingPrograms(Schedule schedule, bool includeCancelled, bool cancelAlreadyQueued)
    {
        List<UpcomingProgram> upcomingPrograms = new List<UpcomingProgram>();
        if (schedule == null)
        {
            return upcomingPrograms;
        }
        schedule.Rules.Validate();

        ScheduleRule manualRule = schedule.Rules.FindRuleByType(ScheduleRuleType.ManualSchedule);
        if (manualRule != null)
        {
            // The manual rule's first argument is read as the start time and its second as the
            // duration; text, category and credit rules on the same schedule are ignored on this
            // path.
            upcomingPrograms = GetManualUpcomingPrograms(schedule, (DateTime)manualRule.Arguments[0], (ScheduleTime)manualRule.Arguments[1]);
        }
        else
        {
            upcomingPrograms = GetGuideUpcomingPrograms(schedule, cancelAlreadyQueued);
        }

        // Filtering happens after all marking, so cancellations and duplicate checks inside the
        // builders still see the full list.
        if (!includeCancelled)
        {
            List<UpcomingProgram> activePrograms = new List<UpcomingProgram>();
            foreach (UpcomingProgram upcomingProgram in upcomingPrograms)
            {
                if (!upcomingProgram.IsCancelled)
                {
                    activePrograms.Add(upcomingProgram);
                }
            }
            upcomingPrograms = activePrograms;
        }
        return upcomingPrograms;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Takes the channel from the first argument of the Channels rule; if no channel has that id,
    /// the result is empty and no cancellations are loaded. Without a days-of-week rule a single
    /// non-recurring entry is created; with one, each matching day in a 15-day window gets a
    /// recurring entry.
    /// </summary>
    private List<UpcomingProgram> GetManualUpcomingPrograms(Schedule schedule, DateTime startTime, ScheduleTime duration)
    {
        List<UpcomingProgram> upcomingPrograms = new List<UpcomingProgram>();
        ScheduleRule channelsRule = schedule.Rules.FindRuleByType(ScheduleRuleType.Channels);
        ScheduleRule daysOfWeekRule = schedule.Rules.FindRuleByType(ScheduleRuleType.DaysOfWeek);
        List<object> channelArguments = channelsRule.Arguments;
        Channel channel = GetSession().Get<Channel>((Guid)channelArguments[0]);
        if (channel != null)
        {
            // Pre/post seconds are resolved once, outside the lock, and shared by every entry
            // created below.
            int preRecordSeconds = GetPreRecordSeconds(schedule, channel);
            int postRecordSeconds = GetPostRecordSeconds(schedule, channel);
            // Entries are created while holding the cache provider's SyncLock, the same lock the
            // guide query path takes.
            lock (GetCacheProvider().SyncLock)
            {
                if (daysOfWeekRule == null)
                {
                    AddManualUpcomingProgram(upcomingPrograms, schedule, preRecordSeconds, postRecordSeconds, channel, startTime, duration, false);
                }
                else
                {
                    ScheduleDaysOfWeek daysOfWeek = (ScheduleDaysOfWeek)daysOfWeekRule.Arguments[0];
                    // Start dates older than yesterday are moved to yesterday at the same time of
                    // day, so the window covers yesterday plus two weeks instead of past days;
                    // later start dates are kept and the window begins there.
                    DateTime yesterday = DateTime.Today.AddDays(-1);
                    if (startTime.Date < yesterday)
                    {
                        startTime = yesterday.Add(startTime.TimeOfDay);
                    }
                    // endTime is fixed from the adjusted start, so the loop visits exactly 15
                    // consecutive days; for example, a start of Tuesday 20:00 checks Tuesday
                    // through the Tuesday two weeks later at 20:00.
                    for (DateTime endTime = startTime.AddDays(15); startTime < endTime; startTime = startTime.AddDays(1))
                    {
                        if (IsOnDayOfWeek(startTime, daysOfWeek))
                        {
                            AddManualUpcomingProgram(upcomingPrograms, schedule, preRecordSeconds, postRecordSeconds, channel, startTime, duration, true);
                        }
                    }
                }
            }
            // Cancellations are applied after the lock is released and only when the channel was
            // found.
            ApplyCancellations(upcomingPrograms, schedule.ScheduleId);
        }
        return upcomingPrograms;
    }

    /// <summary>
    /// Tests the flag for the date's weekday through an explicit case per day, so it does not
    /// depend on the numeric values of ScheduleDaysOfWeek; a value outside the seven days returns
    /// false.
    /// </summary>
    private static bool IsOnDayOfWeek(DateTime date, ScheduleDaysOfWeek daysOfWeek)
    {
        switch (date.DayOfWeek)
        {
            case DayOfWeek.Monday:
                return (daysOfWeek & ScheduleDaysOfWeek.Monday) != 0;
            case DayOfWeek.Tuesday:
                return (daysOfWeek & ScheduleDaysOfWeek.Tuesday) != 0;
            case DayOfWeek.Wednesday:
                return (daysOfWeek & ScheduleDaysOfWeek.Wednesday) != 0;
            case DayOfWeek.Thursday:
                return (daysOfWeek & ScheduleDaysOfWeek.Thursday) != 0;
            case DayOfWeek.Friday:
                return (daysOfWeek & ScheduleDaysOfWeek.Friday) != 0;
            case DayOfWeek.Saturday:
                return (daysOfWeek & ScheduleDaysOfWeek.Saturday) != 0;
            case DayOfWeek.Sunday:
                return (daysOfWeek & ScheduleDaysOfWeek.Sunday) != 0;
        }
        return false;
    }

    /// <summary>
    /// Returns a guide program only when exactly one row matches the guide channel and time range;
    /// asking for at most two rows is enough to tell one match from several. A null guide channel
    /// id or zero or multiple matches give null. The timeout is in seconds.
    /// </summary>
    private GuideProgram FindGuideProgram(Guid? guideChannelId, DateTime fromTime, DateTime toTime)
    {
        if (guideChannelId.HasValue)
        {
            IList<GuideProgram> guidePrograms = GetSession().CreateCriteria<GuideProgram>()
                .Add(Restrictions.Eq(StringLookup.Get(-2013742229), guideChannelId.Value))
                .Add(Restrictions.Ge(StringLookup.Get(-2013743693), fromTime))
                .Add(Restrictions.Le(StringLookup.Get(-2013743708), toTime))
                .Add(Restrictions.Eq(StringLookup.Get(-2013743887), false))
                .AddOrder(Order.Asc(StringLookup.Get(-2013743693)))
                .SetMaxResults(2)
                .SetTimeout(300)
                .List<GuideProgram>();
            if (guidePrograms.Count == 1)
            {
                return guidePrograms[0];
            }
        }
        return null;
    }

    /// <summary>
    /// Builds and runs one guide query for the schedule. requiredRuleCount weighs the rules:
    /// channels, date, time, weekday, subtitle and category-not-equal rules add 1; title, episode,
    /// description, program-info, category-equals and credit rules add 2; exclusion and flag rules
    /// add 0. The query only runs at a total of 2 or more, so Channels plus DaysOfWeek (1 + 1) or
    /// TitleContains alone (2) run, while Channels alone (1) returns an empty list.
    /// </summary>
    private List<UpcomingProgram> GetGuideUpcomingPrograms(Schedule schedule, bool cancelAlreadyQueued)
    {
        List<UpcomingProgram> upcomingPrograms = new List<UpcomingProgram>();
        List<object> channelArguments = new List<object>();
        bool notOnChannels = false;
        bool isRecurring = true;
        bool skipRepeats = false;
        bool newTitlesOnly = false;
        ScheduleTime aroundTime = null;
        DateTime? onDate = null;
        int requiredRuleCount = 0;

        // Clears parameters left from a previous call before any AddParameter call, so names
        // restart at 1 for this query.
        ResetParameters();
        Criteria = new StringBuilder(1000);
        Criteria.Append(StringLookup.Get(-2013755979));
        Where = new StringBuilder(4000);
        Where.Append(StringLookup.Get(-2013755965));

        ScheduleDaysOfWeek daysOfWeek = ScheduleDaysOfWeek.None;
        // The around-time rule is handled before the loop so the OnDate and DaysOfWeek cases can
        // widen their ranges with aroundTime whatever position those rules have in the list.
        ScheduleRule aroundTimeRule = schedule.Rules.FindRuleByType(ScheduleRuleType.AroundTime);
        if (aroundTimeRule != null)
        {
            aroundTime = (ScheduleTime)aroundTimeRule.Arguments[0];
            AddAroundTimeToWhere(aroundTime);
            requiredRuleCount++;
        }

        foreach (ScheduleRule rule in schedule.Rules)
        {
            switch (rule.Type)
            {
                case ScheduleRuleType.Channels:
                case ScheduleRuleType.NotOnChannels:
                    // The arguments are kept even when no guide channel ids are found, so
                    // CreateUpcomingPrograms still limits channels by them; with both a Channels
                    // and a NotOnChannels rule, the later one in rule order wins.
                    channelArguments = rule.Arguments;
                    List<Guid> channelIds = GetGuideChannelIds(channelArguments);
                    if (channelIds.Count > 0)
                    {
                        notOnChannels = (rule.Type == ScheduleRuleType.NotOnChannels);
                        AddChannelsToWhere(notOnChannels, channelIds);
                        requiredRuleCount++;
                    }
                    break;
                case ScheduleRuleType.OnDate:
                    // Kept for the non-recurring test and FilterAroundTime after the query.
                    onDate = (DateTime)rule.Arguments[0];
                    AddOnDateToWhere(onDate.Value, aroundTime);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.StartingBetween:
                    AddFromTimeToTimeToWhere((ScheduleTime)rule.Arguments[0], (ScheduleTime)rule.Arguments[1]);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.DaysOfWeek:
                    daysOfWeek = (ScheduleDaysOfWeek)rule.Arguments[0];
                    DateTime? untilDateTime = null;
                    // An optional second argument limits the rule to dates up to this date, with
                    // its time of day dropped.
                    if (rule.Arguments.Count > 1)
                    {
                        DateTime dt = (DateTime)rule.Arguments[1];
                        untilDateTime = dt.Date;
                    }
                    AddDaysOfWeekToWhere(daysOfWeek, untilDateTime, aroundTime);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.TitleEquals:
                    AddEqualsCriteria(StringLookup.Get(-2013747670), rule.Arguments);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.SubTitleEquals:
                    AddEqualsCriteria(StringLookup.Get(-2013748778), rule.Arguments);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.SubTitleStartsWith:
                    AddStartsWithCriteria(StringLookup.Get(-2013748778), rule.Arguments, true);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.SubTitleContains:
                    AddContainsCriteria(StringLookup.Get(-2013748778), rule.Arguments, true);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.EpisodeNumberEquals:
                    AddEqualsCriteria(StringLookup.Get(-2013747274), rule.Arguments);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.EpisodeNumberStartsWith:
                    AddStartsWithCriteria(StringLookup.Get(-2013747274), rule.Arguments, false);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.EpisodeNumberContains:
                    AddContainsCriteria(StringLookup.Get(-2013747274), rule.Arguments, false);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.TitleStartsWith:
                    AddStartsWithCriteria(StringLookup.Get(-2013747670), rule.Arguments, true);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.TitleContains:
                    AddContainsCriteria(StringLookup.Get(-2013747670), rule.Arguments, true);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.DescriptionContains:
                    AddContainsCriteria(StringLookup.Get(-2013755935), rule.Arguments, true);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.ProgramInfoContains:
                    AddProgramInfoContainsCriteria(rule.Arguments);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.TitleDoesNotContain:
                    AddDoesNotContainCriteria(StringLookup.Get(-2013747670), (string)rule.Arguments[0]);
                    break;
                case ScheduleRuleType.SubTitleDoesNotContain:
                    AddDoesNotContainCriteria(StringLookup.Get(-2013748778), (string)rule.Arguments[0]);
                    break;
                case ScheduleRuleType.DescriptionDoesNotContain:
                    AddDoesNotContainCriteria(StringLookup.Get(-2013755935), (string)rule.Arguments[0]);
                    break;
                case ScheduleRuleType.ProgramInfoDoesNotContain:
                    AddProgramInfoDoesNotContainCriteria((string)rule.Arguments[0]);
                    break;
                case ScheduleRuleType.CategoryEquals:
                    AddCategoryEqualsCriteria(StringLookup.Get(-2013747927), rule.Arguments);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.CategoryDoesNotEqual:
                    AddCategoryDoesNotEqualCriteria(StringLookup.Get(-2013747927), rule.Arguments);
                    requiredRuleCount++;
                    break;
                case ScheduleRuleType.DirectedBy:
                    AddCreditsCriteria(rule.Arguments, true);
                    requiredRuleCount += 2;
                    break;
                case ScheduleRuleType.WithActor:
                    AddCreditsCriteria(rule.Arguments, false);
                    requiredRuleCount += 2;
                    break;
                // Appends fixed condition text with no parameter and adds nothing to
                // requiredRuleCount.
                case ScheduleRuleType.NewEpisodesOnly:
                    if ((bool)rule.Arguments[0])
                    {
                        Where.Append(StringLookup.Get(-2013756141));
                    }
                    break;
                // SkipRepeats and NewTitlesOnly only set flags here; they are applied to the
                // results by RemoveDuplicates.
                case ScheduleRuleType.SkipRepeats:
                    skipRepeats = (bool)rule.Arguments[0];
                    break;
                case ScheduleRuleType.NewTitlesOnly:
                    newTitlesOnly = (bool)rule.Arguments[0];
                    break;
            }
        }

        if (requiredRuleCount >= 2)
        {
            // Only OnDate together with AroundTime produces non-recurring entries; every other
            // rule mix is treated as recurring.
            if (onDate.HasValue && aroundTime != null)
            {
                isRecurring = false;
            }
            // Closes the conditions with a lower bound of UtcNow minus 1.5 hours; at 20:00 UTC the
            // parameter is 18:30 UTC.
            Where.Append(StringLookup.Get(-2013756148))
                .Append(AddParameter(DateTime.UtcNow.AddHours(-HoursLateEarly)))
                .Append(StringLookup.Get(-2013756115));

            IList<GuideProgram> guidePrograms;
            // The query is created, bound and run under the cache lock, and returns at most 250
            // guide programs with a 300-second timeout.
            lock (GetCacheProvider().SyncLock)
            {
                IQuery query = GetSession().CreateQuery(Criteria.ToString() + Where.ToString());
                AddCriteriaParams(query);
                guidePrograms = query.SetTimeout(300).SetMaxResults(250).List<GuideProgram>();
            }

            upcomingPrograms = CreateUpcomingPrograms(guidePrograms, schedule, notOnChannels, channelArguments, isRecurring);
            // FilterAroundTime drops ended programs inside RemoveAllButClosest, so
            // RemoveEndedPrograms is only needed when there is no around-time rule.
            if (aroundTime != null)
            {
                FilterAroundTime(upcomingPrograms, aroundTime, onDate, daysOfWeek);
            }
            else
            {
                RemoveEndedPrograms(upcomingPrograms);
            }
            // Cancellations are applied before duplicate removal so manually cancelled entries are
            // skipped there and never become the first copy that later ones are linked to.
            ApplyCancellations(upcomingPrograms, schedule.ScheduleId);
            if (skipRepeats || newTitlesOnly)
            {
                // titleOnly is !skipRepeats: with SkipRepeats set, entries are matched by episode
                // key even when NewTitlesOnly is also set; with only NewTitlesOnly they are
                // matched by title.
                RemoveDuplicates(upcomingPrograms, schedule, !skipRepeats, cancelAlreadyQueued);
            }
        }
        return upcomingPrograms;
    }

    /// <summary>
    /// Output order follows the guide programs' order, and within each program the order of its
    /// channels from GetChannels; a program with no matching channel adds nothing.
    /// </summary>
    private List<UpcomingProgram> CreateUpcomingPrograms(IList<GuideProgram> guidePrograms, Schedule schedule, bool notOnChannels, List<object> channelArguments, bool isRecurring)
    {
        List<UpcomingProgram> upcomingPrograms = new List<UpcomingProgram>();
        foreach (GuideProgram guideProgram in guidePrograms)
        {
            List<Channel> channels = GetChannels(schedule, guideProgram.GuideChannelId, notOnChannels, channelArguments);
            foreach (Channel channel in channels)
            {
                UpcomingProgram upcomingProgram = CreateUpcomingProgram(guideProgram, channel, schedule, isRecurring);
                upcomingPrograms.Add(upcomingProgram);
            }
        }
        return upcomingPrograms;
    }

    /// <summary>
    /// An entry counts as ended when its UTC stop time is earlier than now minus its post-record
    /// seconds; with 300 seconds at 20:00, a program ending 19:56 is kept and one ending 19:54 is
    /// removed. Ended entries are collected first because removing from a List&lt;T&gt; during
    /// foreach throws.
    /// </summary>
    private void RemoveEndedPrograms(List<UpcomingProgram> upcomingPrograms)
    {
        List<UpcomingProgram> endedPrograms = new List<UpcomingProgram>();
        foreach (UpcomingProgram upcomingProgram in upcomingPrograms)
        {
            if (upcomingProgram.StopTimeUtc < DateTime.UtcNow.AddSeconds(-upcomingProgram.PostRecordSeconds))
            {
                endedPrograms.Add(upcomingProgram);
            }
        }
        foreach (UpcomingProgram endedProgram in endedPrograms)
        {
            upcomingPrograms.Remove(endedProgram);
        }
    }

    /// <summary>
    /// Each overload takes the next generated name, stores the value under it in its typed
    /// dictionary and returns the name for the caller to insert into the query text; names never
    /// repeat until ResetParameters clears the counter and every dictionary together.
    /// </summary>
    private string AddParameter(Guid value)
    {
        string name = CreateParamName();
        _guidsParams.Add(name, value);
        return name;
    }

    private string AddParameter(int value)
    {
        string name = CreateParamName();
        _intsParams.Add(name, value);
        return name;
    }

    private string AddParameter(string value)
    {
        string name = CreateParamName();
        _stringsParams.Add(name, value);
        return name;
    }

    private string AddParameter(DateTime value)
    {
        string name = CreateParamName();
        _dateTimesParams.Add(name, value);
        return name;
    }

    private string AddParameter(ICollection value)
    {
        string name = CreateParamName();
        _listParams.Add(name, value);
        return name;
    }

    /// <summary>
    /// Must run before building a new query, or stale values from the last query would be bound and
    /// new names would restart against old keys.
    /// </summary>
    private void ResetParameters()
    {
        _paramsCount = 0;
        _guidsParams.Clear();
        _intsParams.Clear();
        _stringsParams.Clear();
        _dateTimesParams.Clear();
        _listParams.Clear();
    }

    /// <summary>
    /// Binds every stored value by its name with the setter for its type; collections are bound as
    /// parameter lists.
    /// </summary>
    private void AddCriteriaParams(IQuery query)
    {
        foreach (string name in _guidsParams.Keys)
        {
            query.SetGuid(name, _guidsParams[name]);
        }
        foreach (string name in _intsParams.Keys)
        {
            query.SetInt32(name, _intsParams[name]);
        }
        foreach (string name in _stringsParams.Keys)
        {
            query.SetString(name, _stringsParams[name]);
        }
        foreach (string name in _dateTimesParams.Keys)
        {
            query.SetDateTime(name, _dateTimesParams[name]);
        }
        foreach (string name in _listParams.Keys)
        {
            query.SetParameterList(name, _listParams[name]);
        }
    }

    /// <summary>
    /// Names are the lookup prefix followed by 1, 2, 3 and so on, counted since the last
    /// ResetParameters.
    /// </summary>
    private string CreateParamName()
    {
        int count = _paramsCount + 1;
        _paramsCount = count;
        return StringLookup.Get(-2013756083) + count.ToString();
    }

    /// <summary>
    /// Skips the database when the list is empty; otherwise loads every cancellation of the
    /// schedule and applies each one to the whole list.
    /// </summary>
    private void ApplyCancellations(List<UpcomingProgram> upcomingPrograms, Guid scheduleId)
    {
        if (upcomingPrograms.Count > 0)
        {
            IList<ScheduleCancellation> cancellations = GetSession().CreateCriteria<ScheduleCancellation>()
                .Add(Restrictions.Eq(StringLookup.Get(-2013747626), scheduleId))
                .List<ScheduleCancellation>();
            foreach (ScheduleCancellation cancellation in cancellations)
            {
                ApplyCancellation(upcomingPrograms, cancellation);
            }
        }
    }

    /// <summary>
    /// Matches on channel id and then either the same guide program id, when the cancellation has
    /// one, or a start time within one second; the start-time test applies even when the guide ids
    /// differ, so a cancellation at 20:00:00 also cancels an entry starting 20:00:01 on that
    /// channel.
    /// </summary>
    private void ApplyCancellation(List<UpcomingProgram> upcomingPrograms, ScheduleCancellation cancellation)
    {
        foreach (UpcomingProgram upcomingProgram in upcomingPrograms)
        {
            if (upcomingProgram.Channel.ChannelId == cancellation.ChannelId)
            {
                if ((cancellation.GuideProgramId.HasValue && upcomingProgram.GuideProgramId == cancellation.GuideProgramId)
                    || Math.Abs((upcomingProgram.StartTime - cancellation.StartTime).TotalSeconds) <= 1)
                {
                    upcomingProgram.IsCancelled = true;
                    upcomingProgram.CancellationReason = UpcomingCancellationReason.Manual;
                }
            }
        }
    }

    /// <summary>
    /// Works on the caller's list through the holder, so removals are visible to
    /// GetGuideUpcomingPrograms. First it keeps the entry closest to the target time in each block
    /// of each guide channel, then it removes entries whose adjusted weekday is not in the selected
    /// days.
    /// </summary>
    private void FilterAroundTime(List<UpcomingProgram> upcomingPrograms, ScheduleTime aroundTime, DateTime? onDate, ScheduleDaysOfWeek daysOfWeek)
    {
        ProgramListHolder holder = new ProgramListHolder();
        holder.Programs = upcomingPrograms;

        Dictionary<Guid, List<UpcomingProgram>> programsByChannel = new Dictionary<Guid, List<UpcomingProgram>>();
        foreach (UpcomingProgram upcomingProgram in holder.Programs)
        {
            AddToChannelGroup(programsByChannel, upcomingProgram);
        }
        foreach (Guid guideChannelId in programsByChannel.Keys)
        {
            KeepClosestToTime(holder.Programs, programsByChannel[guideChannelId], aroundTime, daysOfWeek);
        }

        if (onDate.HasValue && daysOfWeek == ScheduleDaysOfWeek.None)
        {
            // With an on-date rule and no weekday rule, a one-day mask is made from the date's
            // DayOfWeek; a Wednesday (value 3) gives 1 << 3 = 8.
            daysOfWeek = (ScheduleDaysOfWeek)(1 << (int)onDate.Value.DayOfWeek);
        }
        if (daysOfWeek != ScheduleDaysOfWeek.None)
        {
            List<UpcomingProgram> otherDayPrograms = new List<UpcomingProgram>();
            foreach (UpcomingProgram upcomingProgram in holder.Programs)
            {
                DayOfWeek dayOfWeek = upcomingProgram.StartTime.DayOfWeek;
                // Programs within 1.5 hours of midnight are counted toward the neighbouring day:
                // one starting at or before 01:30 with a target hour above 12 counts as the
                // previous day, and one at or after 22:30 with a target hour below 12 counts as
                // the next day. With a 23:30 target on Mondays, a Tuesday 00:45 start counts as
                // Monday and is kept; a target hour of exactly 12 shifts nothing.
                if (upcomingProgram.StartTime.TimeOfDay.TotalHours <= HoursLateEarly && aroundTime.Hours > 12)
                {
                    dayOfWeek = upcomingProgram.StartTime.AddDays(-1).DayOfWeek;
                }
                else if (upcomingProgram.StartTime.TimeOfDay.TotalHours >= 24 - HoursLateEarly && aroundTime.Hours < 12)
                {
                    dayOfWeek = upcomingProgram.StartTime.AddDays(1).DayOfWeek;
                }
                if (((int)daysOfWeek & (1 << (int)dayOfWeek)) == 0)
                {
                    otherDayPrograms.Add(upcomingProgram);
                }
            }
            // Removals are collected first and handed to the holder after the loop, so the list is
            // not changed while it is being enumerated.
            otherDayPrograms.ForEach(holder.RemoveProgram);
        }
    }

    /// <summary>
    /// Entries whose channel has no guide channel id are not grouped, so KeepClosestToTime leaves
    /// them in the list.
    /// </summary>
    private void AddToChannelGroup(Dictionary<Guid, List<UpcomingProgram>> programsByChannel, UpcomingProgram upcomingProgram)
    {
        if (upcomingProgram.Channel.GuideChannelId.HasValue)
        {
            Guid guideChannelId = upcomingProgram.Channel.GuideChannelId.Value;
            if (!programsByChannel.ContainsKey(guideChannelId))
            {
                programsByChannel[guideChannelId] = new List<UpcomingProgram>();
            }
            programsByChannel[guideChannelId].Add(upcomingProgram);
        }
    }

    /// <summary>
    /// Walks one channel's entries in list order and splits them into blocks wherever two
    /// consecutive start times are more than 3 hours apart; each block keeps only its entry closest
    /// in time of day to aroundTime. With a 20:00 target, entries at 19:00 and 20:30 form one block
    /// that keeps 20:30, and an entry at 19:45 the next day starts a new block and is kept.
    /// </summary>
    private void KeepClosestToTime(List<UpcomingProgram> upcomingPrograms, List<UpcomingProgram> channelPrograms, ScheduleTime aroundTime, ScheduleDaysOfWeek daysOfWeek)
    {
        TimeSpan time = new TimeSpan(aroundTime.Ticks);
        UpcomingProgram previousProgram = null;
        double closestHours = double.MaxValue;
        UpcomingProgram closestProgram = null;
        List<UpcomingProgram> block = new List<UpcomingProgram>();
        foreach (UpcomingProgram upcomingProgram in channelPrograms)
        {
            if (previousProgram != null)
            {
                TimeSpan gap = upcomingProgram.StartTime - previousProgram.StartTime;
                if (gap.TotalHours > 3)
                {
                    RemoveAllButClosest(upcomingPrograms, block, closestProgram);
                    closestHours = double.MaxValue;
                    closestProgram = null;
                }
            }
            // With a 23:30 target, a 00:30 start gives 00:30 - 23:30 = -23 hours, which becomes +1
            // hour after adding 24.
            TimeSpan difference = upcomingProgram.StartTime.TimeOfDay - time;
            if (difference.TotalHours > 12)
            {
                difference = difference.Subtract(new TimeSpan(24, 00, 00));
            }
            else if (difference.TotalHours < -12)
            {
                difference = difference.Add(new TimeSpan(24, 00, 00));
            }
            // Only the time of day is compared, wrapped to +/-12 hours around midnight. On ties the
            // earlier program in the block wins, because the test is strict.
            if (Math.Abs(difference.TotalHours) < closestHours)
            {
                closestHours = Math.Abs(difference.TotalHours);
                closestProgram = upcomingProgram;
            }
            block.Add(upcomingProgram);
            previousProgram = upcomingProgram;
        }
        RemoveAllButClosest(upcomingPrograms, block, closestProgram);
    }

    /// <summary>
    /// Removes every block entry except the closest, and removes the closest too if it ended before
    /// now minus its post-record seconds. It clears the block so the caller can reuse it for the
    /// next block.
    /// </summary>
    private static void RemoveAllButClosest(List<UpcomingProgram> upcomingPrograms, List<UpcomingProgram> block, UpcomingProgram closestProgram)
    {
        foreach (UpcomingProgram upcomingProgram in block)
        {
            if (upcomingProgram != closestProgram
                || upcomingProgram.StopTimeUtc < DateTime.UtcNow.AddSeconds(-upcomingProgram.PostRecordSeconds))
            {
                upcomingPrograms.Remove(upcomingProgram);
            }
        }
        block.Clear();
    }

    /// <summary>
    /// Keys are lower-cased with the current culture and checked first against the schedule's
    /// recorded history, then against earlier entries in this list. Recording schedules keep
    /// matches but mark them, while other schedule types remove them. An entry already queued
    /// earlier in the list is linked to the first one by id, and it is cancelled only when
    /// cancelAlreadyQueued is set. Cancelled entries and entries with a null or empty key are never
    /// compared and never claim a key.
    /// </summary>
    private void RemoveDuplicates(List<UpcomingProgram> upcomingPrograms, Schedule schedule, bool titleOnly, bool cancelAlreadyQueued)
    {
        List<UpcomingProgram> programsToRemove = new List<UpcomingProgram>();
        HashSet<string> recordedTitles = GetRecordedTitles(schedule, titleOnly);
        Dictionary<string, UpcomingProgram> queuedPrograms = new Dictionary<string, UpcomingProgram>();
        foreach (UpcomingProgram upcomingProgram in upcomingPrograms)
        {
            if (!upcomingProgram.IsCancelled)
            {
                // Episode keys are null when an entry has neither an episode title nor a
                // description checksum, so such entries are never treated as duplicates.
                string key = titleOnly ? upcomingProgram.Title : GetEpisodeKey(upcomingProgram);
                if (!String.IsNullOrEmpty(key))
                {
                    key = key.ToLower(CultureInfo.CurrentCulture);
                    if (recordedTitles.Contains(key))
                    {
                        if (schedule.ScheduleType == ScheduleType.Recording)
                        {
                            upcomingProgram.IsCancelled = true;
                            upcomingProgram.CancellationReason = UpcomingCancellationReason.PreviouslyRecorded;
                        }
                        else
                        {
                            programsToRemove.Add(upcomingProgram);
                        }
                    }
                    else if (queuedPrograms.ContainsKey(key))
                    {
                        if (schedule.ScheduleType == ScheduleType.Recording)
                        {
                            if (cancelAlreadyQueued)
                            {
                                upcomingProgram.IsCancelled = true;
                                upcomingProgram.CancellationReason = UpcomingCancellationReason.AlreadyQueued;
                            }
                            // The later copy points to the first copy, and the first copy points
                            // to itself once, so both sides show that they share a key; for
                            // example, "News" at 18:00 and "news" at 21:00 share the title key
                            // "news".
                            upcomingProgram.AlreadyQueuedProgramId = queuedPrograms[key].UpcomingProgramId;
                            if (!queuedPrograms[key].AlreadyQueuedProgramId.HasValue)
                            {
                                queuedPrograms[key].AlreadyQueuedProgramId = queuedPrograms[key].UpcomingProgramId;
                            }
                        }
                        else
                        {
                            programsToRemove.Add(upcomingProgram);
                        }
                    }
                    else
                    {
                        queuedPrograms.Add(key, upcomingProgram);
                    }
                }
            }
        }
        foreach (UpcomingProgram programToRemove in programsToRemove)
        {
            upcomingPrograms.Remove(programToRemove);
        }
    }

    /// <summary>
    /// Builds the lower-cased keys of the schedule's recorded programs. In episode mode the
    /// checksum is passed as null, so recorded programs without an episode title give no key and
    /// cannot block anything.
    /// </summary>
    private HashSet<string> GetRecordedTitles(Schedule schedule, bool titleOnly)
    {
        HashSet<string> recordedTitles = new HashSet<string>();
        List<ScheduleRecordedProgram> recordedPrograms = new ScheduledRecordingLister(GetContext()).GetRecordedProgramsForSchedule(schedule.ScheduleId);
        foreach (ScheduleRecordedProgram recordedProgram in recordedPrograms)
        {
            string key = titleOnly ? recordedProgram.Title : CreateEpisodeKey(recordedProgram.Title, recordedProgram.Episode, null);
            if (!String.IsNullOrEmpty(key))
            {
                key = key.ToLower(CultureInfo.CurrentCulture);
                if (!recordedTitles.Contains(key))
                {
                    recordedTitles.Add(key);
                }
            }
        }
        return recordedTitles;
    }

    /// <summary>
    /// Uses the entry's composed episode title and description checksum, so an upcoming entry can
    /// also match by checksum, which a recorded program never can.
    /// </summary>
    private static string GetEpisodeKey(UpcomingProgram upcomingProgram)
    {
        return CreateEpisodeKey(upcomingProgram.Title, upcomingProgram.CreateEpisodeTitle(), upcomingProgram.DescriptionChecksum);
    }

    /// <summary>
    /// Prefers the episode, falls back to the description checksum and returns null when both are
    /// empty; a null title still gives a key, because string concatenation treats null as empty.
    /// </summary>
    private static string CreateEpisodeKey(string title, string episode, string descriptionChecksum)
    {
        string key = null;
        if (!String.IsNullOrEmpty(episode))
        {
            key = title + StringLookup.Get(-2013756043) + episode;
        }
        else if (!String.IsNullOrEmpty(descriptionChecksum))
        {
            key = title + StringLookup.Get(-2013756043) + descriptionChecksum;
        }
        return key;
    }

    /// <summary>
    /// Opens a group, lets the formatter append one condition per argument, drops the final four
    /// characters left after the last argument and closes the group with ')'.
    /// </summary>
    private void AddEqualsCriteria(string fieldName, List<object> arguments)
    {
        ArgumentFormatter formatter = new ArgumentFormatter();
        formatter.FieldName = fieldName;
        formatter.Owner = this;
        Where.Append(StringLookup.Get(-2013756035));
        arguments.ForEach(formatter.AppendEquals);
        Where.Remove(Where.Length - 4, 4);
        Where.Append(')');
    }

    /// <summary>
    /// When useWordIndex is true, a separate word-index group is added first; episode-number rules
    /// pass false and so skip it.
    /// </summary>
    private void AddStartsWithCriteria(string fieldName, List<object> arguments, bool useWordIndex)
    {
        OptionalArgumentFormatter formatter = new OptionalArgumentFormatter();
        formatter.FieldName = fieldName;
        formatter.Owner = this;
        if (useWordIndex)
        {
            AddWordIndexCriteria(arguments);
        }
        Where.Append(StringLookup.Get(-2013756035));
        arguments.ForEach(formatter.AppendStartsWith);
        Where.Remove(Where.Length - 4, 4);
        Where.Append(')');
    }

    /// <summary>
    /// Collects the distinct words of all arguments, each of which must be a string because of the
    /// foreach cast, and adds nothing when none are found. Otherwise each call adds a new numbered
    /// alias to Criteria and a group in Where with one parameter per word, made from the word plus
    /// the lookup suffix.
    /// </summary>
    private void AddWordIndexCriteria(List<object> arguments)
    {
        HashSet<string> words = new HashSet<string>();
        foreach (string argument in arguments)
        {
            List<string> argumentWords = GuideProgramWordIndexer.ExtractWords(argument);
            foreach (string word in argumentWords)
            {
                if (!words.Contains(word))
                {
                    words.Add(word);
                }
            }
        }
        if (words.Count > 0)
        {
            _aliasCount++;
            string alias = StringLookup.Get(-2013756056) + _aliasCount.ToString();
            Criteria.Append(StringLookup.Get(-2013755755)).Append(StringLookup.Get(-2013755765)).Append(alias);
            Where.Append(StringLookup.Get(-2013756035));
            foreach (string word in words)
            {
                Where.Append(alias).Append(StringLookup.Get(-2013755714)).Append(AddParameter(word + StringLookup.Get(-2013756019))).Append(StringLookup.Get(-2013756352));
            }
            Where.Remove(Where.Length - 4, 4);
            Where.Append(')');
        }
    }

    /// <summary>
    /// Same shape as AddStartsWithCriteria but with the contains formatter.
    /// </summary>
    private void AddContainsCriteria(string fieldName, List<object> arguments, bool useWordIndex)
    {
        NamedArgumentFormatter formatter = new NamedArgumentFormatter();
        formatter.FieldName = fieldName;
        formatter.Owner = this;
        if (useWordIndex)
        {
            AddWordIndexCriteria(arguments);
        }
        Where.Append(StringLookup.Get(-2013756035));
        arguments.ForEach(formatter.AppendContains);
        Where.Remove(Where.Length - 4, 4);
        Where.Append(')');
    }

    /// <summary>
    /// Always adds the word-index group, then for each argument binds one parameter, the text
    /// wrapped in the lookup string on both sides, that is reused in three conditions inside the
    /// same group.
    /// </summary>
    private void AddProgramInfoContainsCriteria(List<object> arguments)
    {
        AddWordIndexCriteria(arguments);
        Where.Append(StringLookup.Get(-2013756035));
        foreach (string argument in arguments)
        {
            string paramName = AddParameter(StringLookup.Get(-2013756019) + argument + StringLookup.Get(-2013756019));
            Where.Append(StringLookup.Get(-2013755689)).Append(paramName)
                .Append(StringLookup.Get(-2013755699)).Append(paramName)
                .Append(StringLookup.Get(-2013755672)).Append(paramName)
                .Append(StringLookup.Get(-2013756352));
        }
        Where.Remove(Where.Length - 4, 4);
        Where.Append(')');
    }

    /// <summary>
    /// Binds a single wrapped parameter and reuses it in three separate not-like conditions, one
    /// for each of three fields.
    /// </summary>
    private void AddProgramInfoDoesNotContainCriteria(string text)
    {
        string paramName = AddParameter(StringLookup.Get(-2013756019) + text + StringLookup.Get(-2013756019));
        AddNotLikeCriteria(StringLookup.Get(-2013747670), paramName);
        AddNotLikeCriteria(StringLookup.Get(-2013748778), paramName);
        AddNotLikeCriteria(StringLookup.Get(-2013755935), paramName);
    }

    private void AddDoesNotContainCriteria(string fieldName, string text)
    {
        AddNotLikeCriteria(fieldName, AddParameter(StringLookup.Get(-2013756019) + text + StringLookup.Get(-2013756019)));
    }

    /// <summary>
    /// The field name is written twice before the parameter, and each call adds a self-contained
    /// bracketed condition.
    /// </summary>
    private void AddNotLikeCriteria(string fieldName, string paramName)
    {
        Where.Append(StringLookup.Get(-2013756339)).Append(fieldName)
            .Append(StringLookup.Get(-2013756291)).Append(fieldName)
            .Append(StringLookup.Get(-2013755896)).Append(paramName)
            .Append(')');
    }

    /// <summary>
    /// All guide channel ids go into one list parameter; the negated or plain form of the condition
    /// is chosen by notOnChannels.
    /// </summary>
    private void AddChannelsToWhere(bool notOnChannels, List<Guid> channelIds)
    {
        Where.Append(StringLookup.Get(-2013755846))
            .Append(notOnChannels ? StringLookup.Get(-2013755836) : StringLookup.Get(-2013755815))
            .Append(AddParameter(channelIds))
            .Append(')');
    }

    /// <summary>
    /// Without a target time, matches the single date. With one, the range grows by a day at
    /// whichever end the target is within 2 hours of midnight: for the 10th, a 01:00 target covers
    /// the 9th to the 11th, a 23:00 target the 10th to the 12th, and a 12:00 target the 10th to the
    /// 11th.
    /// </summary>
    private void AddOnDateToWhere(DateTime date, ScheduleTime aroundTime)
    {
        if (aroundTime == null)
        {
            Where.Append(StringLookup.Get(-2013755785)).Append(AddParameter(date.Date));
            return;
        }
        const int maxHoursLateEarly = (int)(HoursLateEarly + 0.5);
        DateTime startDate = date.Date.AddDays(aroundTime.Hours <= maxHoursLateEarly ? -1 : 0);
        DateTime endDate = date.Date.AddDays(aroundTime.Hours >= 24 - maxHoursLateEarly ? 2 : 1);

        Where.Append(StringLookup.Get(-2013755491)).Append(AddParameter(startDate));
        Where.Append(StringLookup.Get(-2013755464)).Append(AddParameter(endDate));
    }

    /// <summary>
    /// Widens the target by 1.5 hours each way and wraps past midnight; a 00:45 target gives 23:15
    /// to 02:15 and a 23:00 target gives 21:30 to 00:30. Only one end can wrap with this margin, so
    /// the else-if is enough.
    /// </summary>
    private void AddAroundTimeToWhere(ScheduleTime time)
    {
        TimeSpan lateEarly = TimeSpan.FromHours(HoursLateEarly);
        TimeSpan fromTime = new TimeSpan(time.Ticks);
        TimeSpan fromTimeWithMargin = fromTime.Subtract(lateEarly);
        TimeSpan toTimeWithMargin = fromTime.Add(lateEarly);
        if (fromTimeWithMargin.TotalHours < 0)
        {
            fromTimeWithMargin = fromTimeWithMargin.Add(new TimeSpan(24, 00, 00));
        }
        else if (toTimeWithMargin.TotalHours >= 24)
        {
            toTimeWithMargin = toTimeWithMargin.Subtract(new TimeSpan(24, 00, 00));
        }
        AddFromTimeToTimeToWhere(new ScheduleTime(fromTimeWithMargin.Hours, fromTimeWithMargin.Minutes, fromTimeWithMargin.Seconds), new ScheduleTime(toTimeWithMargin.Hours, toTimeWithMargin.Minutes, toTimeWithMargin.Seconds));
    }

    /// <summary>
    /// Compares start times as seconds since midnight. When from is later than to, the window
    /// crosses midnight and the two bounds are joined with the first connective instead of the
    /// second; for example, 21:30 to 00:30 binds 77400 and 1800.
    /// </summary>
    private void AddFromTimeToTimeToWhere(ScheduleTime fromTime, ScheduleTime toTime)
    {
        Where.Append(StringLookup.Get(-2013756035));
        Where.Append(StringLookup.Get(-2013755436)).Append(StringLookup.Get(-2013755641)).Append(AddParameter(TimeToSeconds(fromTime)));
        if (fromTime.Ticks > toTime.Ticks)
        {
            Where.Append(StringLookup.Get(-2013756352));
        }
        else
        {
            Where.Append(StringLookup.Get(-2013755597));
        }
        Where.Append(StringLookup.Get(-2013755436)).Append(StringLookup.Get(-2013755585)).Append(AddParameter(TimeToSeconds(toTime)));
        Where.Append(')');
    }

    /// <summary>
    /// 21:30:00 gives 21 * 3600 + 30 * 60 + 0 = 77400.
    /// </summary>
    private int TimeToSeconds(ScheduleTime time)
    {
        return (time.Hours * 3600) + (time.Minutes * 60) + time.Seconds;
    }

    /// <summary>
    /// Throws when no day is selected. With a target within 2 hours of midnight, the selection is
    /// widened to the neighbouring day: a right shift masked to seven bits, plus Saturday when
    /// Sunday is set, for early targets, which also moves the until date back a day; a left shift,
    /// plus Sunday when Saturday is set, for late targets. The days are then written as literal
    /// numbers, Saturday 0 through Friday 6.
    /// </summary>
    private void AddDaysOfWeekToWhere(ScheduleDaysOfWeek days, DateTime? untilDate, ScheduleTime aroundTime)
    {
        Where.Append(StringLookup.Get(-2013755605));
        if (days == ScheduleDaysOfWeek.None)
        {
            throw new BelveNoException(StringLookup.Get(-2013755572));
        }
        if (aroundTime != null)
        {
            const int maxHoursLateEarly = (int)(HoursLateEarly + 0.5);
            if (aroundTime.Hours <= maxHoursLateEarly)
            {
                bool hasSunday = (days & ScheduleDaysOfWeek.Sunday) != 0;
                days |= (ScheduleDaysOfWeek)(((int)days >> 1) & 0x7F);
                if (hasSunday)
                {
                    days |= ScheduleDaysOfWeek.Saturday;
                }
                if (untilDate.HasValue)
                {
                    untilDate = untilDate.Value.AddDays(-1);
                }
            }
            else if (aroundTime.Hours >= (24 - maxHoursLateEarly))
            {
                bool hasSaturday = (days & ScheduleDaysOfWeek.Saturday) != 0;
                days |= (ScheduleDaysOfWeek)(((int)days << 1) & 0x7F);
                if (hasSaturday)
                {
                    days |= ScheduleDaysOfWeek.Sunday;
                }
            }
        }

        List<int> dayValues = new List<int>();
        if ((days & ScheduleDaysOfWeek.Saturday) != 0)
        {
            dayValues.Add(0);
        }
        if ((days & ScheduleDaysOfWeek.Sunday) != 0)
        {
            dayValues.Add(1);
        }
        if ((days & ScheduleDaysOfWeek.Monday) != 0)
        {
            dayValues.Add(2);
        }
        if ((days & ScheduleDaysOfWeek.Tuesday) != 0)
        {
            dayValues.Add(3);
        }
        if ((days & ScheduleDaysOfWeek.Wednesday) != 0)
        {
            dayValues.Add(4);
        }
        if ((days & ScheduleDaysOfWeek.Thursday) != 0)
        {
            dayValues.Add(5);
        }
        if ((days & ScheduleDaysOfWeek.Friday) != 0)
        {
            dayValues.Add(6);
        }
        // One day uses a single comparison; several days are written as a list, for example Monday
        // and Wednesday as '2' and '4', with the last character trimmed before closing.
        if (dayValues.Count == 1)
        {
            Where.Append(StringLookup.Get(-2013757288)).Append(dayValues[0]);
        }
        else
        {
            Where.Append(StringLookup.Get(-2013757310));
            dayValues.ForEach(AppendDayValue);
            Where.Remove(Where.Length - 1, 1);
            Where.Append(')');
        }
        // The until date is the one possibly moved back a day above.
        if (untilDate.HasValue)
        {
            Where.Append(StringLookup.Get(-2013755491)).Append(AddParameter(untilDate.Value));
        }
    }

    /// <summary>
    /// Opens a group, lets the builder append one condition per category and trims the last four
    /// characters before closing.
    /// </summary>
    private void AddCategoryEqualsCriteria(string fieldName, List<object> arguments)
    {
        FunctionCallBuilder builder = new FunctionCallBuilder();
        builder.FieldName = fieldName;
        builder.Owner = this;
        Where.Append(StringLookup.Get(-2013756035));
        arguments.ForEach(builder.AppendCategoryEquals);
        Where.Remove(Where.Length - 4, 4);
        Where.Append(')');
    }

    /// <summary>
    /// Each category argument is appended by the collector on its own, with no surrounding group or
    /// trimming here.
    /// </summary>
    private void AddCategoryDoesNotEqualCriteria(string fieldName, List<object> arguments)
    {
        ArgumentCollector collector = new ArgumentCollector();
        collector.FieldName = fieldName;
        collector.Owner = this;
        arguments.ForEach(collector.AppendCategoryNotEqual);
    }

    /// <summary>
    /// Picks the alias and column by role and appends a join on them to Criteria and a role
    /// condition to Where. Each name is split on single spaces, and each part binds two parameters:
    /// the part plus the suffix, used in five comparisons, and the part wrapped on both sides, used
    /// once. A two-word name therefore binds four parameters, and consecutive spaces give empty
    /// parts that still add parameters.
    /// </summary>
    private void AddCreditsCriteria(List<object> names, bool directors)
    {
        string alias = directors ? StringLookup.Get(-2013757252) : StringLookup.Get(-2013757298);
        string column = directors ? StringLookup.Get(-2013757221) : StringLookup.Get(-2013757265);
        Criteria.Append(StringLookup.Get(-2013757240)).Append(alias);
        Criteria.Append(StringLookup.Get(-2013757422)).Append(alias).Append(StringLookup.Get(-2013757433)).Append(column);
        Where.Append(StringLookup.Get(-2013755597)).Append(alias).Append(StringLookup.Get(-2013757388))
            .Append(directors ? StringLookup.Get(-2013757345) : StringLookup.Get(-2013757353));
        Where.Append(StringLookup.Get(-2013756035));
        foreach (string name in names)
        {
            Where.Append('(');
            string[] nameParts = name.Split(new char[] { ' ' });
            foreach (string namePart in nameParts)
            {
                string paramName = AddParameter(namePart + StringLookup.Get(-2013756019));
                Where.Append('(');
                Where.Append(column).Append(StringLookup.Get(-2013757369)).Append(paramName).Append(StringLookup.Get(-2013756352));
                Where.Append(column).Append(StringLookup.Get(-2013757317)).Append(paramName).Append(StringLookup.Get(-2013756352));
                Where.Append(column).Append(StringLookup.Get(-2013757329)).Append(paramName).Append(StringLookup.Get(-2013756352));
                Where.Append(column).Append(StringLookup.Get(-2013757053)).Append(paramName).Append(StringLookup.Get(-2013756352));
                Where.Append(column).Append(StringLookup.Get(-2013757001)).Append(paramName).Append(StringLookup.Get(-2013756352));
                Where.Append(column).Append(StringLookup.Get(-2013757001)).Append(AddParameter(StringLookup.Get(-2013756019) + namePart + StringLookup.Get(-2013756019)));
                Where.Append(StringLookup.Get(-2013757012));
            }
            // Drops the five characters left after the last name part before closing that name's
            // group; after all names, the last four characters are dropped before the outer ')'.
            Where.Remove(Where.Length - 5, 5);
            Where.Append(StringLookup.Get(-2013756965));
        }
        Where.Remove(Where.Length - 4, 4);
        Where.Append(')');
    }

    /// <summary>
    /// Loads the overrides once per instance and returns the first one with the same upcoming id
    /// whose start lies less than 12 hours from the given start; an override at 20:00 matches a
    /// start at 07:59 the next day (11.98 hours) but not one at 08:00.
    /// </summary>
    private UpcomingProgramOverrides FindUpcomingProgramOverrides(Guid upcomingProgramId, DateTime startTime)
    {
        if (_upcomingOverrides == null)
        {
            _upcomingOverrides = new UpcomingOverridesFetcher(GetContext()).GetUpcomingOverrides();
        }
        foreach (UpcomingProgramOverrides overrides in _upcomingOverrides)
        {
            if (overrides.UpcomingProgramId == upcomingProgramId)
            {
                TimeSpan difference = startTime - overrides.StartTime;
                if (Math.Abs(difference.TotalHours) < 12)
                {
                    return overrides;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks for a value in order: the schedule, then the channel, then the global setting, which
    /// is read once and cached.
    /// </summary>
    private int GetPreRecordSeconds(Schedule schedule, Channel channel)
    {
        if (schedule.PreRecordSeconds.HasValue)
        {
            return schedule.PreRecordSeconds.Value;
        }
        if (channel != null && channel.DefaultPreRecordSeconds.HasValue)
        {
            return channel.DefaultPreRecordSeconds.Value;
        }
        if (!_defaultPreRecordSeconds.HasValue)
        {
            _defaultPreRecordSeconds = new IntegerSettingReader(GetContext()).ReadIntSetting(StringLookup.Get(-2013745896), StringLookup.Get(-2013745853), true).Value;
        }
        return _defaultPreRecordSeconds.Value;
    }

    /// <summary>
    /// Same order as GetPreRecordSeconds, with its own setting and cache field.
    /// </summary>
    private int GetPostRecordSeconds(Schedule schedule, Channel channel)
    {
        if (schedule.PostRecordSeconds.HasValue)
        {
            return schedule.PostRecordSeconds.Value;
        }
        if (channel != null && channel.DefaultPostRecordSeconds.HasValue)
        {
            return channel.DefaultPostRecordSeconds.Value;
        }
        if (!_defaultPostRecordSeconds.HasValue)
        {
            _defaultPostRecordSeconds = new IntegerSettingReader(GetContext()).ReadIntSetting(StringLookup.Get(-2013745896), StringLookup.Get(-2013745805), true).Value;
        }
        return _defaultPostRecordSeconds.Value;
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not shift entries that are still to be visited. It
    /// keeps only channels of the schedule's channel type, and when channel arguments exist, only
    /// the listed ids, or the unlisted ones when notOnChannels is set; Contains compares the boxed
    /// Guid arguments by value.
    /// </summary>
    private List<Channel> GetChannels(Schedule schedule, Guid guideChannelId, bool notOnChannels, List<object> channelArguments)
    {
        List<Channel> channels = new GuideChannelQuery(GetContext()).GetSchedulableChannelsForGuideChannel(guideChannelId);
        int index = channels.Count;
        while (--index >= 0)
        {
            bool keep = schedule.ChannelType == channels[index].ChannelType;
            if (keep && channelArguments.Count > 0)
            {
                keep = channelArguments.Contains(channels[index].ChannelId);
                if (notOnChannels)
                {
                    keep = !keep;
                }
            }
            if (!keep)
            {
                channels.RemoveAt(index);
            }
        }
        return channels;
    }

    /// <summary>
    /// Combines one condition per argument into an OR through the filter, requires a non-null guide
    /// channel property and returns the distinct values of that property.
    /// </summary>
    private List<Guid> GetGuideChannelIds(List<object> arguments)
    {
        ChannelIdFilter filter = new ChannelIdFilter();
        ICriteria channelCriteria = GetSession().CreateCriteria<Channel>();
        filter.IdFilter = Restrictions.Disjunction();
        arguments.ForEach(filter.AddChannelId);
        ICriteria criteria = channelCriteria.Add(filter.IdFilter).Add(Restrictions.IsNotNull(StringLookup.Get(-2013742229)));
        IProjection[] projections = new IProjection[1];
        projections[0] = Projections.Distinct(Projections.Property(StringLookup.Get(-2013742229)));
        channelCriteria = criteria.SetProjection(projections);
        return channelCriteria.List<Guid>() as List<Guid>;
    }

    /// <summary>
    /// Writes one quoted day number followed by the lookup text; AddDaysOfWeekToWhere trims the
    /// final character after the last value.
    /// </summary>
    private void AppendDayValue(int dayValue)
    {
        Where.Append('\'').Append(dayValue).Append(StringLookup.Get(-2013756985));
    }

    #endregion

    #region Nested types

    private sealed partial class FunctionCallBuilder
    {
        /// <summary>
        /// Set to the scheduler building the query, with FieldName set to the field under test,
        /// before AppendCategoryEquals is passed to List.ForEach.
        /// </summary>
        public UpcomingProgramScheduler Owner;
        public string FieldName;
    }

    private sealed partial class ArgumentCollector
    {
        /// <summary>
        /// Set by AddCategoryDoesNotEqualCriteria before AppendCategoryNotEqual runs once per
        /// category argument.
        /// </summary>
        public UpcomingProgramScheduler Owner;
        public string FieldName;
    }

    private sealed partial class ChannelIdFilter
    {
        /// <summary>
        /// Starts as an empty disjunction and gets one entry per argument from AddChannelId before
        /// it is added to the channel criteria.
        /// </summary>
        public Disjunction IdFilter;
    }

    private sealed partial class ArgumentFormatter
    {
        /// <summary>
        /// Set by AddEqualsCriteria before AppendEquals runs once per argument.
        /// </summary>
        public UpcomingProgramScheduler Owner;
        public string FieldName;
    }

    private sealed partial class ProgramListHolder
    {
        /// <summary>
        /// The same list object the caller passed to FilterAroundTime, so removals through it
        /// change the caller's results.
        /// </summary>
        public List<UpcomingProgram> Programs;
    }

    private sealed partial class OptionalArgumentFormatter
    {
        /// <summary>
        /// Set by AddStartsWithCriteria before AppendStartsWith runs once per argument.
        /// </summary>
        public UpcomingProgramScheduler Owner;
        public string FieldName;
    }

    private sealed partial class NamedArgumentFormatter
    {
        /// <summary>
        /// Set by AddContainsCriteria before AppendContains runs once per argument.
        /// </summary>
        public UpcomingProgramScheduler Owner;
        public string FieldName;
    }

    #endregion
}
