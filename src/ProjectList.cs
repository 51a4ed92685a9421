using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace InfinityStat
{
    public class ProjectList
    {
        public List<Project> list = new List<Project>();

        /// <summary>
        /// One checkbox a project for the project picker, with the project in its Tag.
        /// </summary>
        public List<CheckBox> GetProjects()
        {
            List<CheckBox> chks = new List<CheckBox>();
            foreach (Project p in list)
            {
                CheckBox chk = new CheckBox();
                chk.Content = p.Name;
                chk.Tag = p;
                chks.Add(chk);
            }
            return chks;
        }
    }
}
