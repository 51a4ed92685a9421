/*
 * Checks EventList in memory, with no database: Or must merge overlapping intervals so shared
 * minutes count once, and Sum must clip each interval to its window.
 */
using System;
using Xunit;

namespace InfinityStat.Tests
{
    public class EventListTests
    {
        static EventList List(params string[] times)
        {
            EventList el = new EventList();
            // Strings are taken in pairs as begin and end, so an odd count fails on the missing
            // last end.
            for (int i = 0; i < times.Length; i += 2) el.list.Add(new EventItem(DateTime.Parse(times[i]), DateTime.Parse(times[i + 1])));
            return el;
        }

        [Fact]
        public void OrCountsAnOverlapOnce()
        {
            // Sorted by begin, 09:10–09:20 lies inside 09:00–09:40 and 09:30–10:00 stretches it to
            // 10:00. That leaves 60 plus 10 minutes, in two items.
            EventList union = List("2026-03-02 09:00", "2026-03-02 09:40", "2026-03-02 11:00", "2026-03-02 11:10")
                .Or(List("2026-03-02 09:30", "2026-03-02 10:00", "2026-03-02 09:10", "2026-03-02 09:20"));
            Assert.Equal(70, union.Sum(DateTime.Parse("2026-03-02 00:00"), DateTime.Parse("2026-03-03 00:00")));
            Assert.Equal(2, union.list.Count);
        }

        [Fact]
        public void SumCountsOnlyWhatFallsInsideItsWindow()
        {
            EventList el = List("2026-03-02 08:50", "2026-03-02 09:15", "2026-03-02 09:45", "2026-03-02 10:20", "2026-03-02 10:30", "2026-03-02 10:40");
            // The window takes 15 minutes from the first interval, 15 from the second and none
            // from 10:30–10:40.
            Assert.Equal(30, el.Sum(DateTime.Parse("2026-03-02 09:00"), DateTime.Parse("2026-03-02 10:00")));
        }
    }
}
