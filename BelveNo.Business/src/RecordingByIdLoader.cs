/*
 * Loads a recording by id and builds the grouping projection list used by recording queries. The
 * static array holds 40 lookup ids, and each one becomes a grouped property.
 */
using System;

using NHibernate.Criterion;
using BelveNo.BusinessEntities;

internal sealed partial class RecordingByIdLoader : ServiceBase
{
	private static readonly int[] _groupedPropertyIds = new int[]
	{
		-2013747927, -2013747471, -2013747519, -2013747965, -2013747326,
		-2013747274, -2013747245, -2013747254, -2013747204, -2013747435,
		-2013747428, -2013747401, -2013747414, -2013747363, -2013747382,
		-2013747330, -2013749099, -2013749105, -2013749083, -2013749032,
		-2013747882, -2013749008, -2013749018, -2013749248, -2013749189,
		-2013749210, -2013746329, -2013747862, -2013749182, -2013747534,
		-2013749123, -2013748839, -2013747626, -2013747639, -2013747590,
		-2013748814, -2013748825, -2013748778, -2013747670, -2013748793
	};

	public Recording GetRecording(Guid recordingId)
	{
		// Get returns null when no recording has this id.
		return this.GetSession().Get<Recording>(recordingId);
	}

	internal static ProjectionList GroupedRecordingProjections()
	{
		ProjectionList projections = Projections.ProjectionList();
		foreach (int propertyId in _groupedPropertyIds)
		{
			string propertyName = StringLookup.Get(propertyId);
			// The alias is the property name itself, so each grouped result column carries the
			// same name as its property.
			projections.Add(Projections.GroupProperty(propertyName), propertyName);
		}
		return projections;
	}
}
