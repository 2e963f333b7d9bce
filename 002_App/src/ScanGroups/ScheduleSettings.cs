using System;
using System.Collections.Generic;

namespace ScanGroups
{
    /// <summary>
    /// When scans run (the schedule settings form edits it): the days of the week, the time of
    /// day and whether it counts, whether scans may also be started at will, and the scan groups
    /// taken (Guid.Empty stands for all of them).
    /// </summary>
    public class ScheduleSettings
    {
        private readonly List<DayOfWeek> daysOfWeek = new List<DayOfWeek>();
        private readonly List<Guid> scanGroupIds = new List<Guid>();

        public List<DayOfWeek> DaysOfWeek
        {
            get { return daysOfWeek; }
        }

        public TimeSpan TimeOfDay { get; set; }

        public bool UseTime { get; set; }

        public bool AdHoc { get; set; }

        public List<Guid> ScanGroupIds
        {
            get { return scanGroupIds; }
        }
    }
}
