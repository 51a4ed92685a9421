/*
 * Holds one time interval as public begin and end instants, set by the constructor.
 */
using System;

namespace InfinityStat
{
    public class EventItem
    {
        public DateTime begin;
        public DateTime end;
        public EventItem(DateTime begin, DateTime end)
        {
            this.begin = begin;
            this.end = end;
        }
    }
}
