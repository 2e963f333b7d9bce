/*
 * Moves a date forward to the following Monday, returning the open-end date unchanged and
 * returning the input itself when that Monday would lie in the future.
 */
namespace App.Import
{
    using Reporting;
    using System;

    internal static class WeekBounds
    {
        #region Methods (2) 

        public static bool IsFeatureEnabled()
        {
            return false;
        }

        public static DateTime StartOfWeek(DateTime dateTime)
        {
            if (dateTime == RecordStore.OpenEndDate)
            {
                return dateTime;
            }
            DateTime time = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
            int amt = ((int)time.DayOfWeek) - 1;
            if (amt < 0)
            {
                amt += 7;
            }
            // amt counts the days since Monday, so adding 7 - amt gives the next Monday: a
            // Wednesday (amt 2) moves 5 days, and a Monday moves a full week.
            time = time.AddDays((double)((0 - amt) + 7));
            if (time > DateTime.Now)
            {
                time = dateTime;
            }
            return time;
        }
 
        #endregion Methods 
    }
}
