using System;
using System.Collections.Generic;

namespace BelveNo.Recorder.UI.Process
{
    /// <summary>
    /// Class that is used for the ScanDate UI lists.
    /// </summary>
    public class UiScanDate
    {
        /// <summary>
        /// DateTime.MinValue marks the blank entry, so any scan date equal to it also displays as
        /// blank.
        /// </summary>
        private static DateTime _emptyValue = DateTime.MinValue;
        private string _emptyValueDisplayDate = String.Empty;


        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="scanDate">The scan date that is wrapped by the UI class.</param>
        public UiScanDate(DateTime scanDate)
        {
            this.ScanDate = scanDate;
        }

        /// <summary>
        /// Gets the ScanDate object.
        /// </summary>
        public DateTime ScanDate { get; private set; }

        /// <summary>
        /// Gets the date to display.
        /// </summary>
        public string DisplayDate
        {
            get
            {
                if (this.ScanDate.Equals(_emptyValue))
                {
                    return _emptyValueDisplayDate;
                }
                else
                {
                    // Invariant culture keeps the separators fixed: eight date digits, " - ", then
                    // 24-hour time, 19 characters in all.
                    return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyyMMdd - HH:mm:ss}", this.ScanDate);
                }
            }
        }

        /// <summary>
        /// With addEmptyValue the blank entry comes first, ahead of the given dates, which keep
        /// their order.
        /// </summary>
        public static IList<UiScanDate> ToUiScanDates(IList<DateTime> scanDates, bool addEmptyValue)
        {
            List<UiScanDate> list = new List<UiScanDate>();
            if (addEmptyValue)
            {
                list.Add(new UiScanDate(_emptyValue));
            }
            foreach (DateTime item in scanDates)
            {
                list.Add(new UiScanDate(item));
            }

            return list;
        }
    }
}
