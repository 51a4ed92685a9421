using System;

namespace InfinityStat
{
    /// <summary>
    /// The projects that share one Id_group.
    /// </summary>
    public class ProjectGroup
    {
        public int id;
        public ProjectList list = new ProjectList();
    }
}
