/*
 * Computes weekly pay periods that run from Tuesday 00:00 to the following Monday 23:59:59, and
 * uses them to decide which worked dates may still be entered. PayPeriodForDate finds the period
 * around any date. GetRecentPayPeriods builds the current period and the three before it, and
 * CurrentPayPeriod and PreviousPayPeriod pick from that list. The entry rules combine the current
 * period, the previous period and a noon cutoff on the first day. Every method takes the clock as
 * systemDate instead of reading it.
 */
namespace PrinoZa.Shared.Models.FieldTime.Helpers
{
    public static class PayPeriodHelpers
    {
        /// <summary>
        /// Id and Name are filled only by GetRecentPayPeriods; a period returned straight from
        /// PayPeriodForDate has Id 0 and a null Name.
        /// </summary>
        public readonly record struct PayPeriod : IEquatable<PayPeriod>
        {
            public int Id { get; init; }
            public string Name { get; init; }
            public bool IsCurrent { get; init; }
            public DateTime Start { get; init; }
            public DateTime End { get; init; }
        }

        /// <summary>
        /// The bulk checks below read only DateWorked, IsLocked and IsAdjustment; Id is not read in
        /// this class.
        /// </summary>
        public readonly record struct TimeEntryData : IEquatable<TimeEntryData>
        {
            public int Id { get; init; }
            public DateTime DateWorked { get; init; }
            public bool IsLocked { get; init; }
            public bool IsAdjustment { get; init; }
        }
        
        public static PayPeriod PayPeriodForDate(DateTime systemDate, DateTime date)
        {
            var start = new DateTime();
            var end = new DateTime();
            
            // Each case steps back to the Tuesday on or before date and forward to the Monday on
            // or after it. For a Thursday, start is two days back and end is four days ahead,
            // which gives a seven-day span.
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Sunday: //Sunday
                    start = date.Date.AddDays(-5).Date;
                    end = GetEndOfDay(date.Date.AddDays(1));
                    return GetPayPeriod(systemDate, start, end);

                case DayOfWeek.Monday: //Monday
                    start = date.Date.AddDays(-6).Date;
                    end = GetEndOfDay(date.Date.AddDays(0));
                    return GetPayPeriod(systemDate, start, end);
                
                case DayOfWeek.Tuesday: //Tues
                    start = date.Date.AddDays(0).Date;
                    end = GetEndOfDay(date.Date.AddDays(6));
                    return GetPayPeriod(systemDate, start, end);

                case DayOfWeek.Wednesday: //Wednesday
                    start = date.Date.AddDays(-1).Date;
                    end = GetEndOfDay(date.AddDays(5));
                    return GetPayPeriod(systemDate, start, end);

                case DayOfWeek.Thursday: //Thursday
                    start = date.Date.AddDays(-2).Date;
                    end = GetEndOfDay(date.Date.AddDays(4));
                    return GetPayPeriod(systemDate, start, end);

                case DayOfWeek.Friday:
                    start = date.Date.AddDays(-3).Date;
                    end = GetEndOfDay(date.Date.AddDays(3).Date);
                    return GetPayPeriod(systemDate, start, end);

                case DayOfWeek.Saturday:
                    start = date.Date.AddDays(-4).Date;
                    end = GetEndOfDay(date.Date.AddDays(2));
                    return GetPayPeriod(systemDate, start, end);
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Keeps only the calendar day and sets the time to 23:59:59, so the time of day in the
        /// argument has no effect; this is why some cases above skip .Date.
        /// </summary>
        private static DateTime GetEndOfDay(DateTime dateTime)
            => new(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 59);

        private static PayPeriod GetPayPeriod(DateTime systemDate, DateTime startDate, DateTime endDate)
            => new()
            {
                Start = startDate,
                End = endDate,
                IsCurrent = IsInRange(systemDate, startDate, endDate)
            };

        /// <summary>
        /// Rebuilds all four recent periods on each call and takes the one with Id -1, the period
        /// seven days before the current one.
        /// </summary>
        public static PayPeriod PreviousPayPeriod(DateTime systemDate)
            => GetRecentPayPeriods(systemDate).First(x => x.Id == -1);

        /// <summary>
        /// Only the Id 0 entry contains systemDate.Date, because the four ranges don't overlap, so
        /// First always finds it.
        /// </summary>
        public static PayPeriod CurrentPayPeriod(DateTime systemDate)
            => GetRecentPayPeriods(systemDate).First(x => x.IsCurrent);
        
        /// <summary>
        /// Each entry is the period around systemDate shifted back 21, 14, 7 or 0 days. Because
        /// periods are exactly seven days long, these fall in four consecutive weeks, ordered
        /// oldest first with Ids -3 to 0. For example, on a Thursday the Id 0 period starts two
        /// days earlier and Id -1 starts nine days earlier.
        /// </summary>
        public static IList<PayPeriod> GetRecentPayPeriods(DateTime systemDate)
        {
            var list = new List<PayPeriod>();

            list.Add(new PayPeriod
            {
                Id = -3,
                Name = "Pay Period -3",
                Start = PayPeriodForDate(systemDate, systemDate.AddDays(-21)).Start,
                End = PayPeriodForDate(systemDate, systemDate.AddDays(-21)).End,
                IsCurrent = IsInRange(systemDate.Date, PayPeriodForDate(systemDate, systemDate.AddDays(-21)).Start, PayPeriodForDate(systemDate, systemDate.AddDays(-21)).End),
            });
            
            list.Add(new PayPeriod
            {
                Id = -2,
                Name = "Pay Period -2",
                Start = PayPeriodForDate(systemDate, systemDate.AddDays(-14)).Start,
                End = PayPeriodForDate(systemDate, systemDate.AddDays(-14)).End,
                IsCurrent = IsInRange(systemDate.Date, PayPeriodForDate(systemDate, systemDate.AddDays(-14)).Start, PayPeriodForDate(systemDate, systemDate.AddDays(-14)).End),
            });
            
            list.Add(new PayPeriod
            {
                Id = -1,
                Name = "Pay Period -1",
                Start = PayPeriodForDate(systemDate, systemDate.AddDays(-7)).Start,
                End = PayPeriodForDate(systemDate, systemDate.AddDays(-7)).End,
                IsCurrent = IsInRange(systemDate.Date, PayPeriodForDate(systemDate, systemDate.AddDays(-7)).Start, PayPeriodForDate(systemDate, systemDate.AddDays(-7)).End),
            });
            
            list.Add(new PayPeriod
            {
                Id = 0,
                Name = "Pay Period Current",
                Start = PayPeriodForDate(systemDate, systemDate).Start,
                End = PayPeriodForDate(systemDate, systemDate).End,
                IsCurrent = IsInRange(systemDate.Date, PayPeriodForDate(systemDate, systemDate).Start, PayPeriodForDate(systemDate, systemDate).End),
            });

            return list;
        }

        /// <summary>
        /// Get the minimum date that a user can enter the current pay period.
        /// </summary>
        public static DateTime GetMinDateForTimeEntry(DateTime systemDate, bool isAdjustment = false)
        {
            // For example, on a Tuesday at 09:00 this is false and the first-day check is true, so
            // the minimum is the previous Tuesday, seven days back. At 13:00 a normal entry gets
            // the current Tuesday and an adjustment gets the previous one.
            var isInRequiredAdjustmentPeriod = IsInTimeEntryAdjustmentRequiredPeriod(systemDate);
            var isFirstDayOfCurrentPayPeriod = IsDateFirstDayOfCurrentPayPeriod(systemDate);

            if (!isInRequiredAdjustmentPeriod && isFirstDayOfCurrentPayPeriod)
            {
                return PreviousPayPeriod(systemDate).Start;
            }
            
            // Adjustments are additive - always allow entry starting the previous pay period when in the
            // required adjustment period.
            if (isInRequiredAdjustmentPeriod && isAdjustment)
            {
                return PreviousPayPeriod(systemDate).Start;
            }
            
            // On any other day, or for a first-day afternoon entry that isn't an adjustment, entry
            // is limited to the current period's Tuesday start.
            return CurrentPayPeriod(systemDate).Start;
        }

        /// <summary>
        /// Get the maximum date that a user can enter in the current pay period.
        /// </summary>
        public static DateTime GetMaxDateForTimeEntry(DateTime systemDate) =>
            CurrentPayPeriod(systemDate).End;
        
        /// <summary>
        /// Both ends are inclusive and date keeps its time of day; the range ends at Monday
        /// 23:59:59.
        /// </summary>
        public static bool IsDateWorkedInCurrentPayPeriod(DateTime systemDate, DateTime date)
            => IsInRange(date, CurrentPayPeriod(systemDate).Start, CurrentPayPeriod(systemDate).End);

        public static bool DateWorkedQualifiesForTimeEntry(DateTime systemDate, DateTime dateWorked, bool isAdjustment = false)
        {
            // The previous period qualifies on the first day before noon, as in
            // GetMinDateForTimeEntry; from noon on, only for an adjustment.
            var isFirstDayOfPayPeriodBeforeCutoff = IsDateFirstDayOfCurrentPayPeriod(systemDate) && (!IsInTimeEntryAdjustmentRequiredPeriod(systemDate) || isAdjustment);
            
            // For example, with systemDate a Tuesday at 14:00, a dateWorked on the prior Friday
            // qualifies only when isAdjustment is true. On a Wednesday that Friday never
            // qualifies, and dates after the current Monday never do.
            return (isFirstDayOfPayPeriodBeforeCutoff && IsDateWorkedWithinPreviousPayPeriod(systemDate, dateWorked))
                || IsDateWorkedInCurrentPayPeriod(systemDate, dateWorked);
        }
        
        /// <summary>
        /// True only on a Tuesday from 12:00 on; before noon, and on every other day, it is false.
        /// </summary>
        public static bool IsInTimeEntryAdjustmentRequiredPeriod(DateTime systemDate)
        {
            var isFirstDayOfCurrentPayPeriod = IsDateFirstDayOfCurrentPayPeriod(systemDate);
            // Reads systemDate.Hour as passed; no time zone conversion happens here, so the
            // caller's clock decides where noon falls.
            var isBeforeUtcNoon = systemDate.Hour < 12;
            
            return isFirstDayOfCurrentPayPeriod && !isBeforeUtcNoon;
        }

        /// <summary>
        /// An empty sequence yields true, and each entry is checked with its own IsAdjustment flag.
        /// </summary>
        public static bool DoesAllTimeWorkedQualifyForTimeEntry(DateTime systemDate, IEnumerable<TimeEntryData> timeEntries)
            => timeEntries.All(x => DateWorkedQualifiesForTimeEntry(systemDate, x.DateWorked, x.IsAdjustment));

        /// <summary>
        /// systemDate is not used; locked adjustments are ignored, and an empty sequence yields
        /// false.
        /// </summary>
        public static bool AreAnyTimeRecordsLocked(DateTime systemDate, IEnumerable<TimeEntryData> timeEntries)
            => timeEntries.Any(x => x.IsLocked && !x.IsAdjustment);
        
        private static bool IsInRange(DateTime date, DateTime start, DateTime end)
            => date >= start && date <= end;

        /// <summary>
        /// True for any time of day on the current period's Tuesday, since only calendar dates are
        /// compared.
        /// </summary>
        private static bool IsDateFirstDayOfCurrentPayPeriod(DateTime systemDate)
            => systemDate.Date == CurrentPayPeriod(systemDate).Start.Date;

        private static bool IsDateWorkedWithinPreviousPayPeriod(DateTime systemDate, DateTime dateWorked)
            => IsInRange(dateWorked, PreviousPayPeriod(systemDate).Start, PreviousPayPeriod(systemDate).End); 
    }
}
