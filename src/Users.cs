using System;

namespace InfinityStat
{
    /// <summary>
    /// One operator of INFINITYUSERS. Two Users with the same id are the same operator, so a
    /// HashSet holds each operator once however it was picked.
    /// </summary>
    public class Users
    {
        public int id;
        public string name;
        public Users(int id, string name)
        {
            this.id = id;
            this.name = name;
        }
        public override bool Equals(object obj)
        {
            Users other = obj as Users;
            return other != null && other.id == id;
        }
        public override int GetHashCode()
        {
            return id;
        }
    }
}
