/*
 * Runs a project through insert, update and delete against the MySQL database in the test
 * settings, reading the table back after each step. The Guid in the name keeps the row apart from
 * others, and the row is deleted at the end.
 */
using System;
using System.Linq;
using Xunit;

namespace InfinityStat.Tests
{
    public class ProjectsTests
    {
        [Fact]
        public void InsertUpdateAndDeleteAreReadBack()
        {
            DBWrap db = new DBWrap(TestDb.Settings());
            Project p = new Project { Name = "Проект " + Guid.NewGuid(), Id_group = 3 };
            db.Insert(p);
            // Finding the row by p.id checks that Insert wrote the new id back into p.
            Project stored = db.GetProjects().list.Single(x => x.id == p.id);
            Assert.Equal(p.Name, stored.Name);
            Assert.Equal(3, stored.Id_group);

            stored.Name += " изменён";
            stored.Id_group = 4;
            db.Update(stored);
            Project updated = db.GetProjects().list.Single(x => x.id == p.id);
            Assert.Equal(stored.Name, updated.Name);
            Assert.Equal(4, updated.Id_group);

            db.Delete(updated);
            Assert.DoesNotContain(db.GetProjects().list, x => x.id == p.id);
        }
    }
}
