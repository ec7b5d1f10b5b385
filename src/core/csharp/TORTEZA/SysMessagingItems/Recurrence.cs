using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// Kind of recurrence; the rt names and the plain names stand for the same kinds
    /// </summary>
    public enum RecType
    {
        rtDaily = 0,
        Daily = 0,
        rtWeekly = 1,
        Weekly = 1,
        rtMonthly = 2,
        Monthly = 2,
        MonthlyNth = 3,
        rtYearly = 5
    }

    public enum RecSubType
    {
        Absolute,
        Relative
    }

    public enum Weeks
    {
        First,
        Second,
        Third,
        Fourth,
        Last
    }

    public enum WeekDays
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        EveryDay,
        Weekday,
        WeekendDay
    }

    /// <summary>
    /// Outlook's day bits
    /// </summary>
    [Flags]
    public enum RecWeekDays
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    public enum MonthsOfYear
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }

    /// <summary>
    /// The recurrence of an appointment or a task: its kind, its range and the part of that kind
    /// </summary>
    public class Recurrence
    {
        public RecType RecurrencePattern { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        public DateTime RecurrenceEndDate { get; set; }
        public DailyRecurrence DailyRecurrence { get; set; }
        public WeeklyRecurrence WeeklyRecurrence { get; set; }
        public MonthlyRecurrence MonthlyRecurrence { get; set; }
        public YearlyRecurrence YearlyRecurrence { get; set; }
    }

    public class RecurrenceRange
    {
        public int Interval { get; set; }
        public bool NoEndDate { get; set; }
        public int Occurrence { get; set; }
    }

    public class DailyRecurrence : RecurrenceRange
    {
        public bool EveryWeekDay { get; set; }
    }

    public class WeeklyRecurrence : RecurrenceRange
    {
        /// <summary>
        /// Day numbers, Sunday 0, separated by ';' ("0;3;5")
        /// </summary>
        public string WeekDays { get; set; }
    }

    public class MonthlyRecurrence : RecurrenceRange
    {
        public int DayOfMonth { get; set; }
        public RecSubType RecSubType { get; set; }

        /// <summary>
        /// For the nth weekday: "week.day" pairs separated by ';' ("1.2;3.4")
        /// </summary>
        public string Week_Day { get; set; }
    }

    public class YearlyRecurrence : RecurrenceRange
    {
        public RecSubType RecSubType { get; set; }
        public WeekDays WeekDaysEnum { get; set; }
        public Weeks WeekEnum { get; set; }
        public MonthsOfYear MonthOfYearEnum { get; set; }
    }
}
