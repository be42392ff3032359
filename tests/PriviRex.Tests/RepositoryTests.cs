/*
 * Checks how Repository sessions handle writes. A committed insert is read by a fresh repository,
 * a repository disposed without Commit leaves nothing behind, and two repositories built on one
 * session commit together.
 */
using System.Linq;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using Xunit;

namespace PriviRex.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void CommittedInsertIsSeenByANewSession()
        {
            var repository = new Repository<Languages>();
            // Clearing the table first lets Single find exactly one row with Code 1, whatever
            // earlier runs left in it.
            repository.DeleteRange(repository.Get());
            repository.Insert(new Languages { Code = 1, NameRu = "Русский", NameKz = "Орыс", NameEn = "Russian" });
            repository.Commit();

            var other = new Repository<Languages>();
            var stored = other.Get(u => u.Code == 1).Single();
            Assert.Equal("Русский", stored.NameRu);
            Assert.Equal(stored.NameEn, other.Get(stored.Id).NameEn);
        }

        [Fact]
        public void DisposeWithoutCommitRollsBack()
        {
            using (var repository = new Repository<DocumentInput>())
            {
                repository.Insert(new DocumentInput { Code = 77, NameRu = "Черновик" });
                // Inside its own session the uncommitted row is already visible.
                Assert.True(repository.Any(u => u.Code == 77));
            }

            Assert.False(new Repository<DocumentInput>().Any(u => u.Code == 77));
        }

        [Fact]
        public void RepositoriesSharingASessionCommitTogether()
        {
            var states = new Repository<States>();
            // Passing states makes statuses share its session, so one Commit on statuses stores
            // both inserts.
            var statuses = new Repository<Statuses>(states);
            states.Insert(new States { Code = 5, NameRu = "Принято" });
            statuses.Insert(new Statuses { Code = 6, NameRu = "Отказ" });
            statuses.Commit();

            Assert.True(new Repository<States>().Any(u => u.Code == 5));
            Assert.True(new Repository<Statuses>().Any(u => u.Code == 6));
        }
    }
}
