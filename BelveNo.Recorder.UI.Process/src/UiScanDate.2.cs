/*
 * Wraps scan dates for a list, showing each one in a fixed invariant-culture form, and can put a
 * blank entry at the top. DateTime.MinValue marks that blank entry, and DisplayDate returns
 * _emptyValueDisplayDate for it instead of a formatted date.
 */
using System;
using System.Collections.Generic;

namespace BelveNo.Recorder.UI.Process
{
    // Late bound version of DateTime
    public class UiScanDate
    {
        private static DateTime _emptyValue = DateTime.MinValue;
        private string _emptyValueDisplayDate = String.Empty;

        public UiScanDate(DateTime scanDate)
        {
            ScanDate = scanDate;
        }

        public DateTime ScanDate { get; private set; }

        public String DisplayDate
        {
            get
            {
                // A real scan date equal to DateTime.MinValue also shows as the blank entry.
                if (ScanDate.Equals(_emptyValue))
                {
                    return _emptyValueDisplayDate;
                }
                else
                {
                    // The pattern gives the year, month and day as eight digits, then a dash with
                    // spaces around it, then the 24-hour time with seconds.
                    return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "{0:yyyyMMdd - HH:mm:ss}", ScanDate);
                }
            }
        }

        #region Static methods

        public static IList<UiScanDate> ToUiScanDates(IList<DateTime> scanDates, bool addEmptyValue)
        {
            List<UiScanDate> result = new List<UiScanDate>();

            // The blank entry goes first, at index 0, ahead of the given dates in their order.
            if (addEmptyValue)
            {
                result.Add(new UiScanDate(_emptyValue));
            }

            foreach (DateTime scanDate in scanDates)
            {
                result.Add(new UiScanDate(scanDate));
            }

            return result;
        }

        #endregion
    }
}
