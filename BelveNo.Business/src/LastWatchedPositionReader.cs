/*
 * Returns the last watched position of the recording with the given file name, or null when no
 * recording matches.
 */
using BelveNo.BusinessEntities;

internal sealed partial class LastWatchedPositionReader : ServiceBase
{
	public int? GetLastWatchedPosition(string recordingFileName)
	{
		Recording recording = new RecordingFinder(this.GetContext()).FindRecording(recordingFileName);
		if (recording != null)
		{
			return recording.LastWatchedPosition;
		}
		return null;
	}
}
