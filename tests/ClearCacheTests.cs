/*
 * Builds a temp tree with .dat files at the root and two levels down, beside other files. It then
 * runs ClearCache.Program.DeleteAllFiles on the root and checks that only the .dat files are gone
 * while the directories remain.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class ClearCacheTests
    {
        [Fact]
        public void DeleteAllFilesRemovesDatFilesAtEveryDepthAndKeepsTheRest()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            var deep = root.CreateSubdirectory("a").CreateSubdirectory("b");
            File.WriteAllText(Path.Combine(root.FullName, "top.dat"), "x");
            File.WriteAllText(Path.Combine(deep.FullName, "deep.dat"), "x");
            File.WriteAllText(Path.Combine(root.FullName, "keep.txt"), "x");
            File.WriteAllText(Path.Combine(deep.FullName, "keep.log"), "x");

            // DeleteAllFiles is private and static, so it is reached by reflection with the root
            // DirectoryInfo as its single argument.
            var program = Assembly.Load("ClearCache").GetType("ClearCache.Program");
            program.GetMethod("DeleteAllFiles", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { root });

            Assert.False(File.Exists(Path.Combine(root.FullName, "top.dat")));
            Assert.False(File.Exists(Path.Combine(deep.FullName, "deep.dat")));
            Assert.True(File.Exists(Path.Combine(root.FullName, "keep.txt")));
            Assert.True(File.Exists(Path.Combine(deep.FullName, "keep.log")));
            Assert.True(deep.Exists);
            root.Delete(true);
        }
    }
}
