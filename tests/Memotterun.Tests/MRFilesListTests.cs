/*
 * Runs the shared MRFilesList singleton against a throwaway temp folder via MRData.CurDir and
 * MRData.FileDirT1; both tests use the same static instance and fields, so one test's entries can
 * remain in the other's list.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Memotterun.Tests
{
    public class MRFilesListTests
    {
        [Fact]
        public void GetFiles_ListsOnlyTheMemoFilesOfMemoFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string memoDir = Path.Combine(dir, MRData.MEMOFolderName);
            Directory.CreateDirectory(Path.Combine(memoDir, "sub"));
            foreach (string name in new[] { "a.mtrn", "b.mtrn", "c.txt", Path.Combine("sub", "d.mtrn") })
            {
                File.WriteAllText(Path.Combine(memoDir, name), "");
            }
            File.WriteAllText(Path.Combine(dir, "e.mtrn"), "");
            MRData.CurDir = dir;
            MRFilesList list = MRFilesList.GetInstance;
            // A leftover entry that GetFiles must drop, since it clears the list first.
            list.FilesList.Add("stale.mtrn");

            list.GetFiles();

            // Only top-level matches in the memo folder count: c.txt has the wrong extension,
            // sub/d.mtrn sits one level down, and e.mtrn lies outside it.
            Assert.Equal(new[] { "a.mtrn", "b.mtrn" }, list.FilesList.Select(Path.GetFileName).OrderBy(n => n));
            Assert.All(list.FilesList, f => Assert.True(File.Exists(f), f));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AddFile_AddsTheCurrentFileOnce()
        {
            MRFilesList list = MRFilesList.GetInstance;
            MRData.FileDirT1 = Path.Combine(Path.GetTempPath(), "current.mtrn");
            int before = list.FilesList.Count(f => f == MRData.FileDirT1);

            list.AddFile();
            list.AddFile();
            list.AddFile();

            Assert.Equal(0, before);
            Assert.Single(list.FilesList, f => f == MRData.FileDirT1);
        }
    }
}
