/*
 * Copies every appSettings entry into the public setting dictionary, then checks that eight
 * required database keys are present; if any is missing it shows an error box and ends the process
 * with exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Windows;

namespace InfinityStat
{
    public class ConnectSettings
    {
        public Dictionary<string, string> setting=new Dictionary<string, string>();
        public void ReadSettings()
        {
            foreach (string key in ConfigurationManager.AppSettings)
            {
                string value = ConfigurationManager.AppSettings[key];
                // Add throws on a key that is already present, so a second ReadSettings call on
                // the same instance fails.
                setting.Add(key, value);
            }

            string[] keys = new string[]{"MySQL_server",
            "MySQL_database",
            "MySQL_login",
            "MySQL_password",
            "FB_database_INFDATA",
            "FB_database_INFINITYUSERS",
            "FB_login",
            "FB_password"};
            foreach(string s in keys) if(!setting.Keys.Contains(s)) 
            {
                MessageBox.Show("Ошибка конфигурационного файла");
                System.Environment.Exit(1);
            }

        }
    }
}
