using System.Configuration;
using FirebirdSql.Data.FirebirdClient;

namespace InfinityStat.Tests
{
    /// <summary>
    /// The program's settings, read from App.config as ConnectSettings.ReadSettings does (which
    /// can't run under Mono), and a way to write the rows a test reads into Firebird.
    /// </summary>
    static class TestDb
    {
        public static ConnectSettings Settings()
        {
            ConnectSettings cs = new ConnectSettings();
            foreach (string key in ConfigurationManager.AppSettings) cs.setting.Add(key, ConfigurationManager.AppSettings[key]);
            return cs;
        }

        public static void Firebird(string databaseKey, string sql, params object[] values)
        {
            ConnectSettings cs = Settings();
            using (FbConnection con = new FbConnection(DBWrap.FbConnectionString(cs.setting[databaseKey], cs.setting["FB_login"], cs.setting["FB_password"])))
            {
                con.Open();
                FbCommand cmd = new FbCommand(sql, con);
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
