namespace BelveNo.Recorder.DataContracts
{
    using System;

    /// <summary>
    /// Represents a satellite config.
    /// </summary>
    public class SatelliteConfig
    {
        /// <summary>
        /// The orbital position in degrees.
        /// </summary>
        /// <remarks>
        /// East positions are represented as a positive integer while west positions are represented as a negative integer.
        /// The positions are multiplied by 10, so Astra 19.2°E is stored as "192" and Hotbird 13°E is "130".
        /// </remarks>
        public int OrbitalPosition { get; set; }

        /// <summary>
        /// The name of the satellite.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The full name of the satellite, constructed from the degrees and the name.
        /// </summary>
        public string FullName
        {
            get
            {
                // A null or empty Name gives an empty FullName, even when an orbital position is
                // set.
                if (String.IsNullOrEmpty(this.Name))
                {
                    return String.Empty;
                }
                // OrbitalPosition 192 with Name "Sat" gives "19.2E Sat", -50 gives "5.0W Sat" and
                // 0 gives "0.0E Sat". "N1" follows the current culture, so the decimal separator
                // can be a comma.
                return (Math.Abs(this.OrbitalPosition) / 10D).ToString("N1") + (this.OrbitalPosition < 0 ? "W" : "E") + " " + this.Name;
            }
        }

        /// <summary>
        /// Returns <see cref="FullName"/>.
        /// </summary>
        public override string ToString()
        {
            return this.FullName;
        }
    }
}
