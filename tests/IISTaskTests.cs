/*
 * Tests the IIS and .NET tasks against a machine folder under the temp path, which
 * stubs/iis-machine.sh prepares before each test. Each test runs one or two small builds through
 * TestBuild. It then reads back either the build's properties or the site elements that the build
 * left in that folder's applicationHost.config. The folder name is fixed once per test class, so
 * every test works on the same path, and the script runs on it again for each new test instance.
 * Sites and PathAndBinding reload the config on every call, so they always see what the last build
 * wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

namespace CustomNantTasks.Tests
{
    /// <summary>
    /// The IIS and .NET tasks on the stand-in machine of stubs/iis-machine.sh, made anew for each
    /// test. Mono reads MONO_REGISTRY_PATH at the first registry use, so it is set before that.
    /// </summary>
    public class IISTaskTests
    {
        /// <summary>
        /// Static, so every test in the class uses this one folder; the Guid keeps separate runs
        /// from meeting in the temp path.
        /// </summary>
        private static readonly string Machine = Path.Combine(Path.GetTempPath(), "cnt-iis-" + Guid.NewGuid().ToString("N"));

        static IISTaskTests()
        {
            // Set in the static constructor so it is in place before any instance constructor or
            // build runs.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Machine, "registry"));
        }

        public IISTaskTests()
        {
            // Waits for the script so the machine folder is ready before the test's build starts;
            // the script's exit code is not looked at.
            using (var script = Process.Start("sh", Path.Combine(TestBuild.RepoRoot, "stubs", "iis-machine.sh") + " " + Machine))
            {
                script.WaitForExit();
            }
        }

        /// <summary>
        /// Loads the file again on each call instead of caching it, so a call made after a build
        /// sees that build's changes.
        /// </summary>
        private static XmlNodeList Sites()
        {
            var config = new XmlDocument();
            config.Load(Path.Combine(Machine, "inetsrv", "config", "applicationHost.config"));
            return config.SelectNodes("/configuration/system.applicationHost/sites/site");
        }

        /// <summary>
        /// Joins the first virtual directory's physical path and the first binding's information
        /// with a space, e.g. "/srv/shop *:80:"; if a site lacks either node, SelectSingleNode
        /// gives null and reading Value throws.
        /// </summary>
        private static string PathAndBinding(XmlNode site)
        {
            return site.SelectSingleNode("application/virtualDirectory/@physicalPath").Value + " " +
                   site.SelectSingleNode("bindings/binding/@bindingInformation").Value;
        }

        [Fact]
        public void IISVersionSetsMajorAndMinor()
        {
            var build = TestBuild.Run("<IIS.Version majorVersionProperty=\"major\" minorVersionProperty=\"minor\"/>");
            Assert.Equal("10", build["major"]);
            Assert.Equal("0", build["minor"]);
        }

        [Fact]
        public void CheckSiteExistsBeforeAndAfterRemoveSite()
        {
            // Only the first check names a resultProperty; the second has none, so its answer is
            // read from IIS.Result.
            var build = TestBuild.Run("<IIS.ConfigureSite siteName=\"Shop\" path=\"/srv/shop\"/>" +
                                      "<IIS.CheckSiteExists siteName=\"Shop\" resultProperty=\"before\"/>" +
                                      "<IIS.RemoveSite siteName=\"Shop\"/>" +
                                      "<IIS.CheckSiteExists siteName=\"Shop\"/>");
            // These results are "True"/"False", capitalised as bool.ToString gives them, unlike
            // the lowercase values from NET.IsInstalled below.
            Assert.Equal("True", build["before"]);
            Assert.Equal("False", build["IIS.Result"]);
            Assert.Equal(0, Sites().Count);
        }

        [Fact]
        public void ConfigureSiteCreatesThenRepointsTheSameSite()
        {
            // Blog is configured first, so Shop is the second site, at index 1 with id 2; Shop
            // gives no port, so its binding is *:80:.
            TestBuild.Run("<IIS.ConfigureSite siteName=\"Blog\" path=\"/srv/other\" port=\"81\"/><IIS.ConfigureSite siteName=\"Shop\" path=\"/srv/shop\"/>");
            Assert.Equal("/srv/shop *:80:", PathAndBinding(Sites()[1]));
            Assert.Equal("2", Sites()[1].Attributes["id"].Value);

            // A later build for the same name changes Shop in place: the count stays 2, Shop gets
            // the new path and port, and Blog keeps /srv/other on 81.
            TestBuild.Run("<IIS.ConfigureSite siteName=\"Shop\" path=\"/srv/shop2\" port=\"8080\"/>");
            Assert.Equal(2, Sites().Count);
            Assert.Equal("/srv/shop2 *:8080:", PathAndBinding(Sites()[1]));
            Assert.Equal("/srv/other *:81:", PathAndBinding(Sites()[0]));
        }

        [Fact]
        public void ChangeSitePathKeepsThePortUnlessOneIsGiven()
        {
            TestBuild.Run("<IIS.ConfigureSite siteName=\"Shop\" path=\"/srv/shop\" port=\"8080\"/>" +
                          "<IIS.ChangeSitePath siteName=\"Shop\" newPath=\"/srv/new\"/>");
            // Only newPath was given, so the 8080 binding from ConfigureSite stays.
            Assert.Equal("/srv/new *:8080:", PathAndBinding(Sites()[0]));

            // Only newPort is given now, so the path set by the previous build stays.
            TestBuild.Run("<IIS.ChangeSitePath siteName=\"Shop\" newPort=\"9090\"/>");
            Assert.Equal("/srv/new *:9090:", PathAndBinding(Sites()[0]));
        }

        [Fact]
        public void RemoveSiteOfAMissingSiteFails()
        {
            // The build's exception reaches the test, and its message names the missing site.
            var error = Assert.Throws<InvalidOperationException>(() => TestBuild.Run("<IIS.RemoveSite siteName=\"Nowhere\"/>"));
            Assert.Contains("Nowhere", error.Message);
        }

        [Fact]
        public void NetIsInstalledComparesMajorAndMinorVersion()
        {
            // With the same major 4, minor 0 and minor 8 both count as installed, while major 5
            // does not; the properties are lowercase "true"/"false".
            var build = TestBuild.Run("<NET.IsInstalled property=\"net40\" majorVersion=\"4\" minorVersion=\"0\"/>" +
                                      "<NET.IsInstalled property=\"net48\" majorVersion=\"4\" minorVersion=\"8\"/>" +
                                      "<NET.IsInstalled property=\"net50\" majorVersion=\"5\" minorVersion=\"0\"/>");
            Assert.Equal("true", build["net40"]);
            Assert.Equal("true", build["net48"]);
            Assert.Equal("false", build["net50"]);
        }
    }
}
