/*
 * Builds one MySQL and two Firebird connection strings from the settings. It then serves three
 * kinds of work: operators and groups read from the users database as checkboxes or Users lists,
 * project rows added, changed and removed in MySQL, and time intervals read from the data database
 * as EventList objects. Each call that reaches a database opens its own connection and closes it
 * before returning, so no connection is shared between calls. Firebird reads all go through
 * FbRead, which binds values by position, and MySQL writes all go through MySqlExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FirebirdSql.Data.FirebirdClient;
using MySql.Data.MySqlClient;

namespace InfinityStat
{
    /// <summary>
    /// Reads operators and groups from INFINITYUSERS, status intervals and calls from INFDATA
    /// (Firebird), and keeps the projects in MySQL.
    /// </summary>
    public class DBWrap
    {
        string mysql;
        string fbUsers;
        string fbData;

        /// <summary>
        /// Reads the configuration file, which ends the program when a key is missing.
        /// </summary>
        public DBWrap()
        {
            ConnectSettings cs = new ConnectSettings();
            cs.ReadSettings();
            Connect(cs);
        }
        public DBWrap(ConnectSettings cs)
        {
            Connect(cs);
        }
        void Connect(ConnectSettings cs)
        {
            // Any key missing from the dictionary throws here, so the settings passed in must hold
            // every key read below.
            Dictionary<string, string> s = cs.setting;
            mysql = new MySqlConnectionStringBuilder { Server = s["MySQL_server"], Database = s["MySQL_database"], UserID = s["MySQL_login"], Password = s["MySQL_password"], CharacterSet = "utf8mb4" }.ConnectionString;
            fbUsers = FbConnectionString(s["FB_database_INFINITYUSERS"], s["FB_login"], s["FB_password"]);
            // Both Firebird strings share one login and password; only the database differs.
            fbData = FbConnectionString(s["FB_database_INFDATA"], s["FB_login"], s["FB_password"]);
        }
        public static string FbConnectionString(string database, string login, string password)
        {
            // TestDb calls this too, so test writes reach Firebird with the same charset and
            // credentials as the program's reads.
            return new FbConnectionStringBuilder { Database = database, UserID = login, Password = password, Charset = "UTF8" }.ConnectionString;
        }

        /// <summary>
        /// Runs a Firebird query with the given parameters and hands each row to read.
        /// </summary>
        static void FbRead(string connection, string sql, Action<FbDataReader> read, params object[] values)
        {
            using (FbConnection con = new FbConnection(connection))
            {
                con.Open();
                using (FbCommand cmd = new FbCommand(sql, con))
                {
                    // Parameter names follow position in values: the first value is @p0, the
                    // second @p1, and so on. The SQL text must use exactly these names, matched to
                    // that order.
                    for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    // read runs once per row while the reader is open, so it must copy what it
                    // needs out of the row and not keep the reader.
                    using (FbDataReader r = cmd.ExecuteReader()) while (r.Read()) read(r);
                }
            }
        }
        int MySqlExecute(string sql, Project p)
        {
            using (MySqlConnection con = new MySqlConnection(mysql))
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@id", p.id);
                cmd.Parameters.AddWithValue("@name", p.Name);
                cmd.Parameters.AddWithValue("@id_group", p.Id_group);
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }
        }

        /// <summary>
        /// One checkbox a row of INFINITYUSERS, Content its name, Tag the object made from its id
        /// and name.
        /// </summary>
        List<CheckBox> GetCheckBoxes(string sql, Func<int, string, object> tag)
        {
            List<CheckBox> chks = new List<CheckBox>();
            // Column 0 is read as the id and column 1 as the name, so each query passed in must
            // select them in that order.
            FbRead(fbUsers, sql, r => chks.Add(new CheckBox { Content = r.GetString(1), Tag = tag(r.GetInt32(0), r.GetString(1)) }));
            return chks;
        }
        public List<CheckBox> GetGroups()
        {
            return GetCheckBoxes("SELECT ID, NAME FROM USERGROUPS ORDER BY NAME", (id, name) => new Group(id, name));
        }
        public List<CheckBox> GetUsers()
        {
            return GetCheckBoxes("SELECT ID, NAME FROM USERS ORDER BY NAME", (id, name) => new Users(id, name));
        }
        public List<Users> GetUsersInGroup(Group g)
        {
            List<Users> users = new List<Users>();
            FbRead(fbUsers, "SELECT U.ID, U.NAME FROM USERS U JOIN USERINGROUP UG ON UG.ID_USER = U.ID WHERE UG.ID_GROUP = @p0 ORDER BY U.NAME",
                r => users.Add(new Users(r.GetInt32(0), r.GetString(1))), g.id);
            return users;
        }

        public ProjectList GetProjects()
        {
            ProjectList pl = new ProjectList();
            using (MySqlConnection con = new MySqlConnection(mysql))
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand("SELECT id, name, id_group FROM projects ORDER BY id", con);
                using (MySqlDataReader r = cmd.ExecuteReader())
                    while (r.Read()) pl.list.Add(new Project { id = r.GetInt32(0), Name = r.IsDBNull(1) ? null : r.GetString(1), Id_group = r.GetInt32(2) });
            }
            return pl;
        }
        public void Insert(Project p)
        {
            // The new row's id is written back into p, so a later Update or Delete on the same
            // object reaches that row; before this, id is 0.
            p.id = MySqlExecute("INSERT INTO projects (name, id_group) VALUES (@name, @id_group)", p);
        }
        public void Update(Project p)
        {
            MySqlExecute("UPDATE projects SET name = @name, id_group = @id_group WHERE id = @id", p);
        }
        public void Delete(Project p)
        {
            MySqlExecute("DELETE FROM projects WHERE id = @id", p);
        }

        EventList GetEventList(string sql, params object[] values)
        {
            EventList el = new EventList();
            // Column 0 becomes the interval's begin and column 1 its end.
            FbRead(fbData, sql, r => el.list.Add(new EventItem(r.GetDateTime(0), r.GetDateTime(1))), values);
            return el;
        }
        /// <summary>
        /// The operator's intervals in the given status that overlap [begin, end).
        /// </summary>
        public EventList GetEventListStatus(DateTime begin, DateTime end, int userId, int status)
        {
            // An interval overlaps the window when it starts before end and finishes after begin,
            // which is why end is bound to @p2 and begin to @p3. Intervals come back whole, e.g.
            // 09:30–10:30 for a window starting at 10:00; clipping is left to EventList.Sum.
            return GetEventList("SELECT DT_BEGIN, DT_END FROM USERSTATUS WHERE ID_USER = @p0 AND STATUS = @p1 AND DT_BEGIN < @p2 AND DT_END > @p3",
                userId, status, end, begin);
        }
        /// <summary>
        /// The operator's talk intervals on incoming calls that overlap [begin, end), of the
        /// projects in pl by name; a null pl stands for every project.
        /// </summary>
        public EventList GetEventListSpeakIn(DateTime begin, DateTime end, int userId, ProjectList pl)
        {
            List<object> values = new List<object> { userId, end, begin };
            string sql = "SELECT SPEAK_BEGIN, SPEAK_END FROM CALLS WHERE ID_USER = @p0 AND INCOMING = 1 AND SPEAK_BEGIN < @p1 AND SPEAK_END > @p2";
            if (pl != null)
            {
                // An empty list stands for no project at all, so it returns no intervals without a
                // query and never builds an empty IN list.
                if (pl.list.Count == 0) return new EventList();
                values.AddRange(pl.list.Select(p => (object)p.Name));
                // Names take the parameters after the three fixed ones. With two projects this
                // adds AND PROJECT IN (@p3, @p4), and values holds their names in the same order.
                sql += " AND PROJECT IN (" + string.Join(", ", Enumerable.Range(3, pl.list.Count).Select(i => "@p" + i)) + ")";
            }
            return GetEventList(sql, values.ToArray());
        }
    }
}
