/*
 * Plain data holder pairing an integer region id with its name.
 */
namespace BelveNo.Recorder.DataContracts
{
    public class Region
    {
        public int RegionId { get; set; }

        public string Name { get; set; }
    }
}
