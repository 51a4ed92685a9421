using System;
using System.Collections.Generic;
using System.Linq;

namespace InfinityStat
{
    /// <summary>
    /// A list of intervals of one operator.
    /// </summary>
    public class EventList
    {
        public List<EventItem> list = new List<EventItem>();

        /// <summary>
        /// The union of both lists, with overlapping intervals merged so that no minute counts
        /// twice.
        /// </summary>
        public EventList Or(EventList other)
        {
            EventList result = new EventList();
            foreach (EventItem e in list.Concat(other.list).OrderBy(x => x.begin))
            {
                EventItem last = result.list.LastOrDefault();
                if (last != null && e.begin <= last.end)
                {
                    if (e.end > last.end) last.end = e.end;
                }
                else result.list.Add(new EventItem(e.begin, e.end));
            }
            return result;
        }

        /// <summary>
        /// Minutes of the intervals that fall inside [start, fin).
        /// </summary>
        public double Sum(DateTime start, DateTime fin)
        {
            double t = 0;
            foreach (EventItem e in list)
            {
                DateTime b = e.begin > start ? e.begin : start;
                DateTime f = e.end < fin ? e.end : fin;
                if (f > b) t += (f - b).TotalMinutes;
            }
            return t;
        }
    }
}
