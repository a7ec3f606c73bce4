using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

namespace CustomNantTasks.Tests
{
    /// <summary>
    /// The repository tasks on a Subversion repository made for each test: App, which depends on
    /// Core, each with Info/projectInfo.xml and a lib holding AssemblyInfo.cs. The builds use the
    /// Svn.* targets of example/example.build.
    /// </summary>
    public class RepositoryTaskTests
    {
        private const string AssemblyInfo = "[assembly: AssemblyVersion(\"1.0.0.0\")]\n[assembly: AssemblyFileVersion(\"1.0.0.0\")]\n";
        private const string AppInfo = "<project name=\"App\" version=\"1.0.0.0\" versionLibs=\"1.2.0.0\">" +
                                       "<libs><libset checkoutPath=\"lib\"><lib>App.Lib</lib></libset></libs>" +
                                       "<checkouts><checkout key=\"build\"><path>src</path><path>lib</path><depends>Core</depends></checkout></checkouts>" +
                                       "<dependsOn><project name=\"Core\" version=\"1.0.0.0\"/></dependsOn>" +
                                       "<buildProjects><buildProject key=\"app\" projectPath=\"src\" projectName=\"App\" buildResultPath=\"bin\"/></buildProjects>" +
                                       "<properties><property name=\"app.title\" value=\"Shop\"/></properties></project>";
        private const string CoreInfo = "<project name=\"Core\" version=\"1.0.0.0\" versionLibs=\"1.1.0.0\">" +
                                        "<libs><libset checkoutPath=\"lib\"><lib>Core.Lib</lib></libset></libs>" +
                                        "<checkouts><checkout key=\"all\"><path>lib</path></checkout></checkouts></project>";

        /// <summary>
        /// Per instance, and xUnit makes a new instance for each test, so no two tests share a
        /// repository.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cnt-svn-" + Guid.NewGuid().ToString("N"));
        private readonly string url;

        public RepositoryTaskTests()
        {
            url = "file://" + dir + "/repo/";
            Write("import/App/trunk/Info/projectInfo.xml", AppInfo);
            Write("import/App/trunk/src/App.cs", "class App {}");
            Write("import/App/trunk/lib/App.Lib/AssemblyInfo.cs", AssemblyInfo);
            Write("import/Core/trunk/Info/projectInfo.xml", CoreInfo);
            Write("import/Core/trunk/lib/Core.Lib/AssemblyInfo.cs", AssemblyInfo);
            // Creates the empty branches and tags folders so they are part of the import for both
            // projects.
            foreach (var folder in new[] {"App/branches", "App/tags", "Core/branches", "Core/tags"})
            {
                Directory.CreateDirectory(Path.Combine(dir, "import", folder));
            }
            // Creates the repository before the import fills it; Run's null on failure is not
            // checked here.
            Run("svnadmin", "create " + dir + "/repo");
            Svn("import -q -m init " + dir + "/import " + url);
        }

        private void Write(string path, string text)
        {
            // Creates any missing parent folders first, so nested paths such as
            // import/App/trunk/lib/App.Lib can be written in one call.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, path)));
            File.WriteAllText(Path.Combine(dir, path), text);
        }

        private static string Run(string program, string arguments)
        {
            // Only standard output is captured; error output is not redirected.
            var info = new ProcessStartInfo(program, arguments) {UseShellExecute = false, RedirectStandardOutput = true};
            using (var process = Process.Start(info))
            {
                // Reads all output before WaitForExit, so a child that fills the pipe is not left
                // blocked while the test waits for it to exit.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Gives null for any non-zero exit, so Assert.NotNull on an svn cat shows that the
                // path exists.
                return process.ExitCode == 0 ? output : null;
            }
        }

        /// <summary>
        /// What svn prints, or null when it fails (e.g. svn cat of a file that is not there).
        /// </summary>
        private static string Svn(string arguments)
        {
            return Run("svn", arguments);
        }

        /// <summary>
        /// Loads App's project info first, as a build does before the other repository tasks.
        /// </summary>
        private TestBuild SvnBuild(string task, string branchKey = "trunk", string load = "")
        {
            var attributes = string.Format("baseSvnUrl=\"{0}\" projectName=\"App\" reposBranchKey=\"{1}\" version=\"1.0.0.0\" targetDir=\"{2}/work\"", url, branchKey, dir);
            // load adds attributes such as path to loadProjectInfo, and "<checkoutProject SVN
            // key=\"build\"/>" becomes a checkoutProject element carrying all the attributes.
            var build = new TestBuild(string.Format("<loadProjectInfo {0} {1}/>", attributes, load) + task.Replace("SVN", attributes));
            var example = new XmlDocument();
            example.Load(Path.Combine(TestBuild.RepoRoot, "example", "example.build"));
            // Adds the example's Svn.* targets to the document after TestBuild parsed it and
            // before Run, so the build has them beside main.
            foreach (XmlNode target in example.SelectNodes("/project/target[starts-with(@name, 'Svn.')]"))
            {
                build.Document.DocumentElement.AppendChild(build.Document.ImportNode(target, true));
            }
            return build.Run();
        }

        [Fact]
        public void LoadProjectInfoFromPathAndFromTheRepository()
        {
            Write("local.xml", AppInfo.Replace("Shop", "Local"));
            var local = SvnBuild("", "trunk", "path=\"" + dir + "/local.xml\"");
            Assert.Equal("Local", local["app.title"]);
            Assert.Equal("1.1.0.0", local["project.version.Core"]);

            var build = SvnBuild("");
            // projectPath src and projectName App give src/App.csproj, and buildResultPath bin
            // gives src/bin, joined with the platform's separator.
            Assert.Equal(Path.Combine("src", "App") + ".csproj", build["buildProject.proj.app"]);
            Assert.Equal("App", build["buildProject.name.app"]);
            Assert.Equal(Path.Combine("src", "bin"), build["buildProject.output.app"]);
            Assert.Equal("Shop", build["app.title"]);
            Assert.Equal("1.2.0.0", build["project.version.App"]);
            Assert.Equal("1.1.0.0", build["project.version.Core"]);
        }

        [Fact]
        public void CheckoutProjectExportsTheKeysPathsAndFailsOnAMissingSection()
        {
            // Core has no build section but has all, and its lib is still exported; once all is
            // renamed to test, the same build fails for Core.
            SvnBuild("<checkoutProject SVN key=\"build\"/>");
            foreach (var file in new[] {"App/src/App.cs", "App/lib/App.Lib/AssemblyInfo.cs", "Core/lib/Core.Lib/AssemblyInfo.cs"})
            {
                Assert.True(File.Exists(Path.Combine(dir, "work", file)), file);
            }
            // App has no deploy section, which gives ArgumentException, while a dependency's
            // missing section gives InvalidOperationException.
            Assert.Throws<ArgumentException>(() => SvnBuild("<checkoutProject SVN key=\"deploy\"/>"));

            Write("core.xml", CoreInfo.Replace("\"all\"", "\"test\""));
            // Commits the edited file straight into the repository, with no working copy.
            Run("svnmucc", "put -m edit " + dir + "/core.xml " + url + "Core/trunk/Info/projectInfo.xml");
            var error = Assert.Throws<InvalidOperationException>(() => SvnBuild("<checkoutProject SVN key=\"build\"/>"));
            Assert.Contains("not found for project 'Core'", error.Message);
        }

        [Fact]
        public void CreateBranchCopiesBothProjectsFromTrunkOnly()
        {
            SvnBuild("<createBranch SVN/>");
            Assert.NotNull(Svn("cat " + url + "App/branches/1.0.0.0_patches/src/App.cs"));
            Assert.NotNull(Svn("cat " + url + "Core/branches/1.0.0.0_patches/Info/projectInfo.xml"));
            // Starting from branch instead of trunk throws.
            Assert.Throws<InvalidOperationException>(() => SvnBuild("<createBranch SVN/>", "branch"));
        }

        [Fact]
        public void CreateTagRaisesTheVersionThenTagsBothProjectsWhenOneHasNoLibs()
        {
            // Drops Core's libset, so Core has no libs for the tag to update.
            Write("core.xml", CoreInfo.Replace("<libset checkoutPath=\"lib\"><lib>Core.Lib</lib></libset>", ""));
            Run("svnmucc", "put -m edit " + dir + "/core.xml " + url + "Core/trunk/Info/projectInfo.xml");
            SvnBuild("<createTag SVN incrementParam=\"0\" onlyProjectInfo=\"false\"/>");
            const string version = "00001.00000.00000.00001";
            var app = Svn("cat " + url + "App/trunk/Info/projectInfo.xml");
            // App's version and versionLibs both take the new value, and so does its dependsOn
            // entry for Core.
            Assert.Contains("version=\"" + version + "\" versionLibs=\"" + version + "\"", app);
            Assert.Contains("<project name=\"Core\" version=\"" + version + "\"", app);
            Assert.Contains("version=\"" + version + "\"", Svn("cat " + url + "Core/trunk/Info/projectInfo.xml"));
            Assert.Contains("AssemblyFileVersion(\"" + version + "\")", Svn("cat " + url + "App/trunk/lib/App.Lib/AssemblyInfo.cs"));
            // Core lists no libs now, so its AssemblyInfo is committed back unchanged.
            Assert.Equal(AssemblyInfo, Svn("cat " + url + "Core/trunk/lib/Core.Lib/AssemblyInfo.cs"));
            Assert.NotNull(Svn("cat " + url + "App/tags/" + version + "/Info/projectInfo.xml"));
            Assert.NotNull(Svn("cat " + url + "Core/tags/" + version + "/Info/projectInfo.xml"));
        }

        [Fact]
        public void IncreaseProjectVersionOnlyLibsOrOnlyProjectInfo()
        {
            SvnBuild("<increaseProjectVersion SVN incrementParam=\"1\" onlyLibs=\"true\"/>");
            Assert.Contains("version=\"1.0.0.0\" versionLibs=\"00001.00002.00001.00000\"", Svn("cat " + url + "App/trunk/Info/projectInfo.xml"));
            Assert.Contains("AssemblyVersion(\"00001.00002.00001.00000\")", Svn("cat " + url + "App/trunk/lib/App.Lib/AssemblyInfo.cs"));

            // With onlyProjectInfo, param 3 raises the first part, so version and versionLibs both
            // become 00002.00000.00000.00000 while AssemblyInfo keeps the previous build's value.
            SvnBuild("<increaseProjectVersion SVN incrementParam=\"3\" onlyProjectInfo=\"true\"/>");
            Assert.Contains("version=\"00002.00000.00000.00000\" versionLibs=\"00002.00000.00000.00000\"", Svn("cat " + url + "App/trunk/Info/projectInfo.xml"));
            Assert.Contains("AssemblyVersion(\"00001.00002.00001.00000\")", Svn("cat " + url + "App/trunk/lib/App.Lib/AssemblyInfo.cs"));
        }

        [Fact]
        public void SetLibsVersionTempWritesVersionLibsIntoTheLocalCheckoutOnly()
        {
            SvnBuild("<checkoutProject SVN key=\"build\"/><setLibsVersionTemp SVN checkoutRootDir=\"" + dir + "/work\"/>");
            Assert.Contains("AssemblyVersion(\"1.2.0.0\")", File.ReadAllText(Path.Combine(dir, "work/App/lib/App.Lib/AssemblyInfo.cs")));
            Assert.Contains("AssemblyFileVersion(\"1.1.0.0\")", File.ReadAllText(Path.Combine(dir, "work/Core/lib/Core.Lib/AssemblyInfo.cs")));
            // Nothing is committed; the repository copy is still the original text.
            Assert.Equal(AssemblyInfo, Svn("cat " + url + "App/trunk/lib/App.Lib/AssemblyInfo.cs"));
        }

        [Fact]
        public void IncreaseVersionRaisesOnePartAndResetsTheLowerOnes()
        {
            // Index 0 is the last part; the chosen part goes up by one, every lower part resets to
            // zero, and each part is padded to five digits.
            Assert.Equal("00001.00002.00003.00005", IncreaseProjectVersion.IncreaseVersion("1.2.3.4", 0));
            Assert.Equal("00001.00002.00004.00000", IncreaseProjectVersion.IncreaseVersion("1.2.3.4", 1));
            Assert.Equal("00001.00003.00000.00000", IncreaseProjectVersion.IncreaseVersion("1.2.3.4", 2));
            Assert.Equal("00002.00000.00000.00000", IncreaseProjectVersion.IncreaseVersion("1.2.3.4", 3));
        }

        [Fact]
        public void BuildUrlForEachBranchKey()
        {
            const string b = "file:///r/";
            // trunk ignores the version, and backslashes in the path become slashes.
            Assert.Equal("file:///r/App/trunk/src/lib", SvnPathHelper.BuildUrl(b, "trunk", "App", null, @"src\lib"));
            Assert.Equal("file:///r/App/branches/1.0_patches/", SvnPathHelper.BuildUrl(b, "branch", "App", "1.0", null));
            Assert.Equal("file:///r/App/branches/1.0_release/", SvnPathHelper.BuildUrl(b, "releaseBranch", "App", "1.0", null));
            Assert.Equal("file:///r/App/tags/1.0/", SvnPathHelper.BuildUrl(b, "tag", "App", "1.0", null));
            Assert.Equal("file:///r/App/tags/1.0/", SvnPathHelper.BuildUrl(b, "lastTag", "App", "1.0", null));
            // A sixth argument, a branch name, wins over the key, giving branches/hotfix/ even for
            // tag.
            Assert.Equal("file:///r/App/branches/hotfix/", SvnPathHelper.BuildUrl(b, "tag", "App", null, null, "hotfix"));
            // branch with no version throws, and so does an unknown key such as head.
            Assert.Throws<ArgumentException>(() => SvnPathHelper.BuildUrl(b, "branch", "App", null, null));
            Assert.Throws<ArgumentException>(() => SvnPathHelper.BuildUrl(b, "head", "App", "1.0", null));
        }
    }
}
