/*
 * Runs the share path against the stubs: each test writes real files under its own temporary
 * folder, captures the console and checks the lines the stub sheet prints. ShareHelper.Share is
 * called directly with backslash paths. TriggerShareContent is reached through a Func given a
 * dynamic object, the way edge-js calls it.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace WindowsShareData.Tests
{
    // One class, so that the tests, which share ShareHelper's static state and the console, run in turn.
    public class ShareTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with everything in it.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory().FullName;
        readonly StringWriter output = new StringWriter();

        public ShareTests()
        {
            // The stub sheet prints through Console, so everything it writes lands in output.
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        string MakeFile(string name)
        {
            string path = Path.Combine(folder, name);
            // Creates the subfolders named in name, such as the long one in the first test.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "data");
            return path;
        }

        // Shares as the Node.js host does through edge-js: TriggerShareContent bound as a Func.
        async Task<string> Trigger(params object[] files)
        {
            dynamic input = new ExpandoObject();
            input.files = files;
            input.title = "Host share";
            input.description = "From the host";
            // Binding the method group to this Func type checks, at compile time, that
            // TriggerShareContent has the shape the host binds.
            Func<object, Task<object>> trigger = new Program().TriggerShareContent;
            await trigger(input);
            return output.ToString();
        }

        static void AssertShared(string printed, string title, string description, params string[] files)
        {
            Assert.Contains("Title: " + title, printed);
            Assert.Contains("Description: " + description, printed);
            foreach (string file in files)
                Assert.Contains("Item: " + file, printed);
        }

        [Fact]
        public void ShareAsMainDoesFindALongPathThroughItsFolder()
        {
            // The folder stays under 260 characters; the file's whole path does not.
            string longFile = MakeFile(new string('d', 250 - folder.Length) + "/long-path-file.mp4");
            string shortFile = MakeFile("short.mp4");
            List<string> files = new List<string> { longFile.Replace('/', '\\'), shortFile.Replace('/', '\\') };

            // The long file's path is 270 characters: 251 for its folder, then 1 for the slash and
            // 18 for its name. The test expects the long-path message and both files shared
            // anyway.
            ShareHelper.Share(files, "Test share", "Two files");

            string printed = output.ToString();
            Assert.Contains("Get Long path exception when sharing file.", printed);
            AssertShared(printed, "Test share", "Two files", longFile, shortFile);

            // A folder that is itself too long ends the request with nothing shared.
            output.GetStringBuilder().Clear();
            // The 260 d's alone reach the stub's 260-character limit, so even the folder lookup
            // fails.
            ShareHelper.Share(new List<string> { new string('d', 260) + "\\x.mp4" }, "Test share", "Too long");
            Assert.Contains("Nothing to share", output.ToString());
        }

        [Fact]
        public async Task TriggerShareContentSharesTheHostsFiles()
        {
            string first = MakeFile("first.txt");
            string second = MakeFile("second.txt");

            string printed = await Trigger(first, second);

            AssertShared(printed, "Host share", "From the host", first, second);
        }

        [Fact]
        public async Task TriggerShareContentSharesNothingWhenAFileIsMissing()
        {
            // Only the second path is missing, yet no item is expected to be shared at all.
            string printed = await Trigger(MakeFile("here.txt"), Path.Combine(folder, "missing.txt"));

            Assert.Contains("Get exception when shraing file.", printed);
            Assert.Contains("Nothing to share", printed);
            Assert.DoesNotContain("Item:", printed);
        }
    }
}
