using System;

namespace InfinityStat
{
    /// <summary>
    /// One group of operators of INFINITYUSERS.
    /// </summary>
    public class Group
    {
        public int id;
        public string name;
        public Group(int id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }
}
