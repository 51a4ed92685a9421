/*
 * Computes hour-of-day operator statistics for a date range. The public Calc stores its arguments
 * in fields and the private Calc reads them, so two runs must not overlap on one instance. For
 * each user it fetches event lists from DBWrap and sums them into 24 hourly slots over every day.
 * It then adds one StatResult per user, plus a final total row, to each of four lists, which
 * MainWindow reads once its background worker finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
namespace InfinityStat
{
    public class LoadOperators
    {
        DBWrap db;
        DateTime begin;
        DateTime end;
        HashSet<Users> u;
        ProjectList pl;

        public event StatisticsOutput output;

        public delegate void StatisticsOutput();

        public List<StatResult> InPlaceResult = new List<StatResult>();
        public List<StatResult> AwayResult = new List<StatResult>();
        public List<StatResult> SpeakResult = new List<StatResult>();
        public List<StatResult> LoadResult = new List<StatResult>();
        public Thread calcThread;

        public LoadOperators(DBWrap db)
        {
            this.db = db;
        }
        public void Calc(DateTime begin, DateTime end, HashSet<Users> u, ProjectList pl)
        {
            this.begin = begin;
            this.end = end;
            this.u = u;
            this.pl = pl;
            Calc();
        }
        void Calc()
        {
            // Whole days, truncated: begin on the 1st at midnight and end on the 4th at midnight
            // gives 3; a range under one day gives 0, and no slot is filled.
            int days = (int)(end - begin).TotalDays;
            
            // New lists are made rather than cleared, so the lists still bound to the grids from
            // the last run are not touched.
            InPlaceResult = new List<StatResult>();
            AwayResult = new List<StatResult>();
            SpeakResult = new List<StatResult>();
            LoadResult = new List<StatResult>();

            int userscount = u.Count;
            StatResult totalInPlace = new StatResult();
            StatResult totalAway = new StatResult();
            StatResult totalSpeak = new StatResult();
            StatResult totalLoad = new StatResult();
            totalInPlace.Operator = totalAway.Operator = totalSpeak.Operator = totalLoad.Operator = "Сумма";

            for (int i = 0; i < userscount; i++)
            {
                Users uu = u.ElementAt(i);
                StatResult sr1 = new StatResult();
                StatResult sr2 = new StatResult();
                StatResult sr3 = new StatResult();
                StatResult sr4 = new StatResult();

                // pl is null when the 'Все' project box was checked; it is passed on unchanged.
                EventList speak = db.GetEventListSpeakIn(begin, end, uu.id, pl);

                EventList inphone = db.GetEventListStatus(begin, end, uu.id, 1);
                EventList awayphone = db.GetEventListStatus(begin, end, uu.id, 2);
                // Presence is the union of the status 1 and status 2 intervals.
                EventList inPlace = inphone.Or(awayphone);

                // Load is away time joined with speaking time, so overlapping stretches count
                // once.
                EventList load = awayphone.Or(speak);

                sr1.Operator = uu.name;
                sr2.Operator = uu.name;
                sr3.Operator = uu.name;
                sr4.Operator = uu.name;

                // A one-hour window that moves forward an hour per inner step; after days·24 steps
                // it has covered begin to begin plus days.
                DateTime start = DateTime.Parse(begin.ToString());
                DateTime fin = DateTime.Parse(begin.ToString());
                fin = fin.AddHours(1);

                // Window d·24+h adds into slot h, so each slot collects the same hour, counted
                // from begin, over all days.
                for (int day = 0; day < days; day++)
                {
                    for (int h = 0; h < 24; h++)
                    {                        
                        sr1.hours[h] += inPlace.Sum(start, fin);
                        sr2.hours[h] += awayphone.Sum(start, fin);
                        sr3.hours[h] += speak.Sum(start, fin);
                        // Overwritten every day, so only the last day's value stays: the full slot
                        // total over 60·days, e.g. 600 over 5 days gives 2.
                        sr4.prisut[h] = sr1.hours[h] / (60.0 * days);
                        sr4.hours[h] += load.Sum(start, fin);
                        start = start.AddHours(1);
                        fin = fin.AddHours(1);
                    }
                }

                // Totals take the raw sums here, before sr4 is turned into percentages below;
                // swapping the order would add up percentages.
                for (int h = 0; h < 24; h++)
                {
                    totalInPlace.hours[h] += sr1.hours[h];
                    totalAway.hours[h] += sr2.hours[h];
                    totalSpeak.hours[h] += sr3.hours[h];
                    totalLoad.hours[h] += sr4.hours[h];
                }
                sr1.CalcItogo();
                sr2.CalcItogo();
                sr3.CalcItogo();
                sr4.CalcItogo();
                // Each slot becomes load as a rounded percent of presence, e.g. 30 of 120 gives
                // 25; slots with no presence keep their raw sum.
                for (int h = 0; h < 24; h++) if (Math.Abs(sr1.hours[h]) > 0.001) sr4.hours[h] = Math.Round((sr4.hours[h] / sr1.hours[h]) * 100);
                // Itogo was summed from raw hours, so this is a ratio of raw totals; a zero
                // presence total gives NaN or infinity, but the check below drops that row.
                sr4.Itogo = Math.Round(100.0 * sr4.Itogo / sr1.Itogo);

                // Users with no presence are left out of all four lists alike, which keeps the
                // rows of the four lists aligned.
                if (sr1.Itogo > 0.001) 
                {
                    InPlaceResult.Add(sr1);
                    AwayResult.Add(sr2);
                    SpeakResult.Add(sr3);
                    LoadResult.Add(sr4);
                }
            }
            totalInPlace.CalcItogo();
            totalAway.CalcItogo();
            totalSpeak.CalcItogo();
            totalLoad.CalcItogo();
            for (int h = 0; h < 24; h++) if (Math.Abs(totalInPlace.hours[h]) > 0.001) totalLoad.hours[h] = Math.Round((totalLoad.hours[h] / totalInPlace.hours[h]) * 100);
            if (Math.Abs(totalInPlace.Itogo) > 0.001) totalLoad.Itogo = Math.Round((totalLoad.Itogo / totalInPlace.Itogo) * 100);

            InPlaceResult.Add(totalInPlace);
            AwayResult.Add(totalAway);
            SpeakResult.Add(totalSpeak);
            LoadResult.Add(totalLoad);

        }
    }
}
