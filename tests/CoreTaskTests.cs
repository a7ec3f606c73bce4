/*
 * Exercises the custom NAnt tasks end to end. Each test runs a small build through TestBuild and
 * checks the resulting properties, the logged Output or files under build.Dir. TestBuild.Run
 * builds and runs in one step, while new TestBuild lets a test seed properties or files before
 * calling Run. The XML uses $dir for the folder that build.Dir names on disk.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace CustomNantTasks.Tests
{
    public class CoreTaskTests
    {
        [Fact]
        public void CallTargetSetsParamsForTheTargetOnlyThenRemovesThem()
        {
            // param a comes from an attribute and b from inner text; inside inner they are read as
            // ${param.a} and ${param.b}, giving "1-two".
            var build = TestBuild.Run("<callTarget target=\"inner\"><param name=\"a\" value=\"1\"/><param name=\"b\">two</param></callTarget>",
                "<target name=\"inner\"><property name=\"seen\" value=\"${param.a}-${param.b}\"/></target>");
            Assert.Equal("1-two", build["seen"]);
            // Once the call returns the params must be gone, so they exist only while the called
            // target runs.
            Assert.False(build.Project.Properties.Contains("param.a"));
            Assert.False(build.Project.Properties.Contains("param.b"));
        }

        [Fact]
        public void CheckExternalPropertyKeepsAValidValueAndFallsBackToTheDefault()
        {
            // Built but not yet run, so the external properties can be set before the tasks read
            // them.
            var build = new TestBuild(
                "<checkExternalProperty externalPropertyName=\"cfg\" resultPropertyName=\"valid\" defaultValue=\"Debug\" validValues=\"Debug,Release\"/>" +
                "<checkExternalProperty externalPropertyName=\"odd\" resultPropertyName=\"invalid\" defaultValue=\"Debug\" validValues=\"Debug,Release\"/>" +
                "<checkExternalProperty externalPropertyName=\"missing\" resultPropertyName=\"absent\" defaultValue=\"Debug\"/>");
            build.Project.Properties["cfg"] = "Release";
            build.Project.Properties["odd"] = "Fast";
            build.Run();
            // cfg holds Release, which is in validValues, so it is kept. odd holds Fast, which is
            // not listed, so the default Debug is used. missing is unset and has no list, so Debug
            // again.
            Assert.Equal("Release", build["valid"]);
            Assert.Equal("Debug", build["invalid"]);
            Assert.Equal("Debug", build["absent"]);
        }

        [Fact]
        public void ClearPropertiesRemovesTheNamedOnes()
        {
            // The names list separates with both a comma and spaces and includes a property that
            // was never set, which must not fail the build.
            var build = TestBuild.Run("<property name=\"a\" value=\"1\"/><property name=\"b\" value=\"2\"/><property name=\"c\" value=\"3\"/>" +
                                      "<clearProperties names=\"a, b unset\"/>");
            Assert.False(build.Project.Properties.Contains("a"));
            Assert.False(build.Project.Properties.Contains("b"));
            // c is not named, so it keeps its value.
            Assert.Equal("3", build["c"]);
        }

        [Fact]
        public void ItemGroupJoinsAttributeAndInnerTextItems()
        {
            var build = TestBuild.Run("<itemGroup name=\"list\" delim=\", \"><item value=\"a\"/><item>b</item><item value=\"c\"/></itemGroup>");
            // Items from the value attribute and from inner text are joined in document order with
            // the delim ", ".
            Assert.Equal("a, b, c", build["list"]);
        }

        [Fact]
        public void MultiLineAppendsToTheExistingValue()
        {
            var build = TestBuild.Run("<multiLine property=\"text\"><line value=\"one\"/></multiLine>" +
                                      "<multiLine property=\"text\" append=\"true\"><line>two</line></multiLine>");
            var nl = Environment.NewLine;
            // Expected: "one" with its newline from the first call, one more newline added by the
            // append, then "two" with its newline.
            Assert.Equal("one" + nl + nl + "two" + nl, build["text"]);
        }

        [Fact]
        public void PrintLogsTheMessageAndEachItem()
        {
            var build = TestBuild.Run("<property name=\"a\" value=\"1\"/><print message=\"Values\"><item name=\"a\" label=\"First\"/><item name=\"none\"/></print>");
            Assert.Contains("[print] Values", build.Output);
            // Each item is logged on a tab-indented line as label, colon and value; the label
            // falls back to the property name, and an unset property prints <undefined>.
            Assert.Contains("[print] \tFirst: 1", build.Output);
            Assert.Contains("[print] \tnone: <undefined>", build.Output);
        }

        [Fact]
        public void WriteFileWritesTheMessageInTheEncoding()
        {
            var build = TestBuild.Run("<writeFile file=\"$dir/out.txt\" message=\"Grüße\" encoding=\"utf-16\"/><writeFile file=\"$dir/plain.txt\" message=\"Grüße\"/>");
            var bytes = File.ReadAllBytes(Path.Combine(build.Dir, "out.txt"));
            // The UTF-16 file must start with the little-endian byte order mark of
            // Encoding.Unicode.
            Assert.Equal(Encoding.Unicode.GetPreamble(), new[] {bytes[0], bytes[1]});
            Assert.Equal("Grüße", File.ReadAllText(Path.Combine(build.Dir, "out.txt"), Encoding.Unicode));
            // With no encoding given, the file is UTF-8 without a byte order mark: its bytes equal
            // the encoded text alone.
            Assert.Equal(Encoding.UTF8.GetBytes("Grüße"), File.ReadAllBytes(Path.Combine(build.Dir, "plain.txt")));
        }

        [Fact]
        public void ExtractPropertiesForIncludeWritesAnIncludeFile()
        {
            // The value holds an ampersand and quotes, which the build file escapes; the include
            // file must escape them again.
            var build = TestBuild.Run("<property name=\"a\" value=\"x &amp; &quot;y&quot;\"/>" +
                                      "<extractPropertiesForInclude path=\"$dir/sub/props.include\"><item name=\"a\"/><item name=\"unset\"/></extractPropertiesForInclude>");
            var text = File.ReadAllText(Path.Combine(build.Dir, "sub", "props.include"));
            // Only set properties are written and unset is skipped, with \n line ends, two-space
            // indent and no XML declaration.
            Assert.Equal("<project>\n  <property name=\"a\" value=\"x &amp; &quot;y&quot;\"/>\n</project>", text);
        }

        [Fact]
        public void FindFileByConditionFindsTheNewestMatchingFile()
        {
            var build = new TestBuild("<findFileByCondition baseDir=\"$dir\" mode=\"lastModified\" mask=\"*.zip\" resultProperty=\"found\"/>");
            foreach (var name in new[] {"old.zip", "new.zip", "newest.txt"})
            {
                File.WriteAllText(Path.Combine(build.Dir, name), name);
            }
            // old.zip is dated a day back, and newest.txt fails the *.zip mask, so new.zip is the
            // expected result.
            File.SetLastWriteTime(Path.Combine(build.Dir, "old.zip"), DateTime.Now.AddDays(-1));
            build.Run();
            Assert.Equal(Path.Combine(build.Dir, "new.zip"), build["found"]);

            // A baseDir that does not exist must fail with exactly ArgumentException.
            Assert.Throws<ArgumentException>(() => TestBuild.Run("<findFileByCondition baseDir=\"$dir/missing\" mode=\"lastModified\" resultProperty=\"found\"/>"));
        }

        [Fact]
        public void ExecExtStoresTheProgramsOutput()
        {
            var build = TestBuild.Run("<execExt program=\"echo\" property=\"out\"><arg value=\"hello\"/><arg value=\"world\"/></execExt><execExt program=\"true\"/>");
            // echo prints its arguments joined by spaces with a trailing newline, which the
            // property keeps as is; the second execExt has no property and only has to succeed.
            Assert.Equal("hello world\n", build["out"]);

            // A child that fills its standard error pipe, then reads its input to the end.
            build = new TestBuild("<execExt program=\"sh\" property=\"out\"><arg value=\"$dir/noisy.sh\"/></execExt>");
            // The script sends 200000 bytes to standard error and then waits on cat, so the run
            // ends only if execExt drains that pipe while the child runs and closes the child's
            // input.
            File.WriteAllText(Path.Combine(build.Dir, "noisy.sh"), "head -c 200000 /dev/zero >&2\ncat\necho done\n");
            // Run on a thread-pool task so that a hang fails the assertion after 30 seconds
            // instead of stalling the test run.
            Assert.True(System.Threading.Tasks.Task.Run(() => build.Run()).Wait(TimeSpan.FromSeconds(30)));
            // Only standard output lands in the property; the bytes written to standard error must
            // not appear in it.
            Assert.Equal("done\n", build["out"]);
        }

        [Fact]
        public void ReadConnectionStringSplitsItIntoProperties()
        {
            var build = TestBuild.Run("<readConnectoinString connectionString=\"Data Source=db1;Initial Catalog=Shop;User ID=sa;Password=pw\" propertyPrefix=\"db.\"/>");
            // Data Source, Initial Catalog, User ID and Password map to dbServer, dbName, dbUser
            // and dbPassword, each behind the propertyPrefix.
            Assert.Equal("db1", build["db.dbServer"]);
            Assert.Equal("Shop", build["db.dbName"]);
            Assert.Equal("sa", build["db.dbUser"]);
            Assert.Equal("pw", build["db.dbPassword"]);
        }

        [Fact]
        public void Is64TellsWhetherTheSystemIs64Bit()
        {
            var build = TestBuild.Run("<System.Is64 property=\"is64\"/>");
            // The result is stored as lowercase "true" or "false", not the "True" that
            // bool.ToString gives.
            Assert.Equal(Environment.Is64BitOperatingSystem ? "true" : "false", build["is64"]);
        }
    }
}
