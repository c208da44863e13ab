/*
 * Finds the recording whose looked-up property equals the given file name: null when none matches,
 * and an error when several do.
 */
using NHibernate.Criterion;
using BelveNo.BusinessEntities;

internal sealed partial class RecordingFinder : ServiceBase
{
	public Recording FindRecording(string recordingFileName)
	{
		return this.GetSession()
			.CreateCriteria<Recording>()
			.Add(Restrictions.Eq(StringLookup.Get(-2013746329), recordingFileName))
			.UniqueResult<Recording>();
	}
}
