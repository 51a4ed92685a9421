/*
 * Writes fixed operators, one group, status intervals and calls into both Firebird databases, then
 * runs LoadOperators over two days and checks its tables minute by minute. The constructor first
 * deletes every row for ids 9001 to 9003 and group 9001, so each test starts from the same data
 * however an earlier run ended. Calc picks the operators through GetUsersInGroup into a HashSet,
 * and Row finds one table row by operator name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace InfinityStat.Tests
{
    /// <summary>
    /// Two days of a group of three operators: Анна and Борис with status time and calls, Вера
    /// with a call but no status time.
    /// </summary>
    public class StatisticsTests
    {
        static readonly DateTime day1 = new DateTime(2026, 3, 2);
        /// <summary>
        /// The window runs from March 2 up to March 4; the expected totals leave out the status
        /// written for March 5.
        /// </summary>
        static readonly DateTime day3 = day1.AddDays(2);
        readonly DBWrap db;
        readonly Group group = new Group(9001, "Тестовая группа");

        public StatisticsTests()
        {
            db = new DBWrap(TestDb.Settings());
            // Deletes come before inserts so a rerun doesn't collide with rows left by an earlier
            // run; UPDATE OR INSERT leaves exactly one group row either way.
            TestDb.Firebird("FB_database_INFINITYUSERS", "DELETE FROM USERS WHERE ID BETWEEN 9001 AND 9003");
            TestDb.Firebird("FB_database_INFINITYUSERS", "DELETE FROM USERINGROUP WHERE ID_GROUP = 9001");
            TestDb.Firebird("FB_database_INFINITYUSERS", "UPDATE OR INSERT INTO USERGROUPS (ID, NAME) VALUES (9001, @p0)", group.name);
            TestDb.Firebird("FB_database_INFDATA", "DELETE FROM USERSTATUS WHERE ID_USER BETWEEN 9001 AND 9003");
            TestDb.Firebird("FB_database_INFDATA", "DELETE FROM CALLS WHERE ID_USER BETWEEN 9001 AND 9003");
            string[] names = { "Анна", "Борис", "Вера" };
            for (int i = 0; i < 3; i++)
            {
                TestDb.Firebird("FB_database_INFINITYUSERS", "INSERT INTO USERS (ID, NAME) VALUES (@p0, @p1)", 9001 + i, names[i]);
                TestDb.Firebird("FB_database_INFINITYUSERS", "INSERT INTO USERINGROUP (ID_USER, ID_GROUP) VALUES (@p0, 9001)", 9001 + i);
            }
            Status(9001, 1, "2026-03-02 09:00", "2026-03-02 10:00");
            Status(9001, 2, "2026-03-02 09:30", "2026-03-02 10:30");
            Status(9001, 1, "2026-03-03 09:00", "2026-03-03 09:30");
            Status(9002, 1, "2026-03-03 14:15", "2026-03-03 14:45");
            Status(9001, 1, "2026-03-05 09:00", "2026-03-05 10:00");
            Call(9001, "Альфа", 1, "2026-03-02 09:10", "2026-03-02 09:20");
            Call(9001, "Альфа", 1, "2026-03-03 09:05", "2026-03-03 09:15");
            Call(9001, "Бета", 1, "2026-03-02 09:40", "2026-03-02 09:50");
            // Outgoing, so none of the expected talk minutes include it.
            Call(9001, "Альфа", 0, "2026-03-02 10:00", "2026-03-02 10:10");
            Call(9002, "Альфа", 1, "2026-03-03 14:20", "2026-03-03 14:30");
            Call(9003, "Альфа", 1, "2026-03-02 12:00", "2026-03-02 12:05");
        }
        static void Status(int user, int status, string begin, string end)
        {
            TestDb.Firebird("FB_database_INFDATA", "INSERT INTO USERSTATUS (ID_USER, STATUS, DT_BEGIN, DT_END) VALUES (@p0, @p1, @p2, @p3)",
                user, status, DateTime.Parse(begin), DateTime.Parse(end));
        }
        static void Call(int user, string project, int incoming, string begin, string end)
        {
            TestDb.Firebird("FB_database_INFDATA", "INSERT INTO CALLS (ID_USER, PROJECT, INCOMING, SPEAK_BEGIN, SPEAK_END) VALUES (@p0, @p1, @p2, @p3, @p4)",
                user, project, incoming, DateTime.Parse(begin), DateTime.Parse(end));
        }
        LoadOperators Calc(ProjectList pl)
        {
            LoadOperators lp = new LoadOperators(db);
            // The HashSet relies on Users comparing by id.
            lp.Calc(day1, day3, new HashSet<Users>(db.GetUsersInGroup(group)), pl);
            return lp;
        }
        static StatResult Row(List<StatResult> rows, string name)
        {
            // Single fails the test if the name is missing or appears twice.
            return rows.Single(r => r.Operator == name);
        }

        [Fact]
        public void CalcFillsTheFourTablesForOneProject()
        {
            ProjectList pl = new ProjectList();
            pl.list.Add(new Project { Name = "Альфа" });
            LoadOperators lp = Calc(pl);

            foreach (List<StatResult> rows in new[] { lp.InPlaceResult, lp.AwayResult, lp.SpeakResult, lp.LoadResult })
            {
                // Вера, with no status time, is expected to get no row. Names are sorted because
                // only the set of rows is checked, plus that the total row Сумма comes last.
                Assert.Equal(new[] { "Анна", "Борис", "Сумма" }, rows.Select(r => r.Operator).OrderBy(n => n));
                Assert.Equal("Сумма", rows.Last().Operator);
            }

            // Hour 9 gets 60 minutes on day one and 30 on day two, with the 09:30 status 2 in that
            // hour counted once. Hour 10 gets the 10:00–10:30 part of status 2.
            Assert.Equal(90, Row(lp.InPlaceResult, "Анна").Hour9);
            Assert.Equal(30, Row(lp.InPlaceResult, "Анна").Hour10);
            Assert.Equal(30, Row(lp.AwayResult, "Анна").Hour9);
            // Only incoming Альфа calls count, 10 minutes on each day; the Бета call and the
            // outgoing call are left out.
            Assert.Equal(20, Row(lp.SpeakResult, "Анна").Hour9);
            Assert.Equal(10, Row(lp.SpeakResult, "Борис").Hour14);
            // The expected loads fit merged talk and away minutes over in-place minutes, rounded.
            // Hour 9 is 50 of 90, giving 56; hour 10 is 30 of 30; the whole is 80 of 120, giving
            // 67; Борис at 14 is 10 of 30, giving 33.
            Assert.Equal(56, Row(lp.LoadResult, "Анна").Hour9);
            Assert.Equal(100, Row(lp.LoadResult, "Анна").Hour10);
            Assert.Equal(67, Row(lp.LoadResult, "Анна").Itogo);
            Assert.Equal(33, Row(lp.LoadResult, "Борис").Hour14);

            // 150 is Анна's 120 in-place minutes plus Борис's 30.
            Assert.Equal(150, Row(lp.InPlaceResult, "Сумма").Itogo);
            // The totals also take in the 5 minutes of talk of Вера, who is left out of the rows.
            Assert.Equal(35, Row(lp.SpeakResult, "Сумма").Itogo);
            // 63 is 95 merged minutes (Анна 80, Борис 10, Вера 5) over 150.
            Assert.Equal(63, Row(lp.LoadResult, "Сумма").Itogo);
        }

        [Fact]
        public void CalcWithoutProjectListCountsEveryIncomingCall()
        {
            LoadOperators lp = Calc(null);

            // Without a list, the Бета call adds 10 minutes to hour 9. The load stays 56 because
            // that call falls inside the away time from 09:30, so the merged minutes are still 50.
            Assert.Equal(30, Row(lp.SpeakResult, "Анна").Hour9);
            Assert.Equal(0, Row(lp.SpeakResult, "Анна").Hour10);
            Assert.Equal(56, Row(lp.LoadResult, "Анна").Hour9);
        }

        [Fact]
        public void OperatorPickedSinglyAndThroughGroupCountsOnce()
        {
            // Анна is added first as a separate Users object, then again through the group with
            // the same id, and the set still holds three operators.
            HashSet<Users> worksUsers = new HashSet<Users> { new Users(9001, "Анна") };
            foreach (Users s in db.GetUsersInGroup(group)) worksUsers.Add(s);
            Assert.Equal(3, worksUsers.Count);
        }

        [Fact]
        public void EmptyProjectListGivesNoTalkTime()
        {
            // An empty list returns at once with no intervals, unlike a null list, which stands
            // for every project.
            Assert.Empty(db.GetEventListSpeakIn(day1, day3, 9001, new ProjectList()).list);
        }
    }
}
