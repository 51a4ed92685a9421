using System;

namespace InfinityStat
{
    /// <summary>
    /// One row of the projects table. The grid makes its columns from Name and Id_group; an id of
    /// 0 marks a row not stored yet, and changed marks an edited one.
    /// </summary>
    public class Project
    {
        public int id;
        public bool changed;
        public string Name { set; get; }
        public int Id_group { set; get; }
    }
}
