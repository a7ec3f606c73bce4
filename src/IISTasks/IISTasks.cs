/*
 * Build tasks that query and change IIS sites through a helper from IISHelperFactory for the
 * target server. Each site task first replaces the default server name '.' with the local machine
 * name, creates the helper, and logs the IIS version it reports. It then either removes a site,
 * changes a site's path and port, creates or re-points a site depending on whether it exists, or
 * stores whether a site exists in a property. The version task stands apart and reads the version
 * from IISHelper directly into two properties.
 */
using System;
using NAnt.Core;
using NAnt.Core.Attributes;
using Evrano.Common.Helpers.IIS;
using Environment = System.Environment;

namespace CustomNantTasks.IISTasks
{
    [TaskName("IIS.RemoveSite")]
    public class IISRemoveSiteTask : IISTaskBase
    {
        protected override void ExecuteTask()
        {
            // The machine name is written back to ServerName, so both the log line and the helper
            // see it instead of '.'.
            if (ServerName == ".") ServerName = Environment.MachineName;

            var iisHelper = IISHelperFactory.Create(ServerName);

            Log(Level.Info, "Server name: {0}, IIS version: {1}.", ServerName, iisHelper.Version);

            iisHelper.RemoveSite(SiteName);
        }
    }

    [TaskName("IIS.ChangeSitePath")]
    public class IISChangeSitePathTask : IISTaskBase
    {
        private string newPath;

        /// <summary>
        /// Stays -1 when no newPort attribute is given; that value, and a null newPath when no path
        /// is given, go to ChangeSitePath unchanged.
        /// </summary>
        private int newPort = -1;

        protected override void ExecuteTask()
        {
            if (ServerName == ".") ServerName = Environment.MachineName;

            var iisHelper = IISHelperFactory.Create(ServerName);
            Log(Level.Info, "Server name: {0}, IIS version: {1}.", ServerName, iisHelper.Version);
            iisHelper.ChangeSitePath(SiteName, newPath, newPort);
        }

        [TaskAttribute("newPath", Required = false)]
        public string NewPath
        {
            get { return newPath; }
            set { newPath = value; }
        }

        [TaskAttribute("newPort", Required = false)]
        [Int32Validator]
        public int NewPort
        {
            get { return newPort; }
            set { newPort = value; }
        }
    }

    [TaskName("IIS.ConfigureSite")]
    public class IISCreateSiteTask : IISTaskBase
    {
        /// <summary>
        /// Used as the site port when no port attribute is given.
        /// </summary>
        private int port = 80;

        private string siteFileSystemPath;

        protected override void ExecuteTask()
        {
            if (ServerName == ".") ServerName = Environment.MachineName;

            Log(Level.Info, "Configure site. Server:{0}, Name: {1}, Path: {2}, Port: {3}", ServerName, SiteName,
                siteFileSystemPath, port);

            var iisHelper = IISHelperFactory.Create(ServerName);
            Log(Level.Info, "Server name: {0}, IIS version: {1}.", ServerName, iisHelper.Version);
            // An existing site is only re-pointed to the given path and port; CreateSite is
            // reached only when the site is missing.
            if (iisHelper.CheckSiteExists(SiteName))
            {
                Log(Level.Info, "Site exists. Changing site fileSystem path.");
                iisHelper.ChangeSitePath(SiteName, siteFileSystemPath, port);
            }
            else
            {
                Log(Level.Info, "Site does not exist. Creating new site.");
                iisHelper.CreateSite(SiteName, Port, siteFileSystemPath);
            }
        }

        [TaskAttribute("path", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string SiteFileSystemPath
        {
            get { return siteFileSystemPath; }
            set { siteFileSystemPath = value; }
        }

        [TaskAttribute("port", Required = false)]
        [Int32Validator]
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
    }

    [TaskName("IIS.CheckSiteExists")]
    public class IISCheckSiteExistsTask : IISTaskBase
    {
        /// <summary>
        /// The result goes to 'IIS.Result' unless another property name is given.
        /// </summary>
        private string resultProperty = "IIS.Result";

        protected override void ExecuteTask()
        {
            if (ServerName == ".") ServerName = Environment.MachineName;

            var iisHelper = IISHelperFactory.Create(ServerName);
            Log(Level.Info, "Server name: {0}, IIS version: {1}.", ServerName, iisHelper.Version);
            var result = iisHelper.CheckSiteExists(SiteName);
            // bool.ToString stores 'True' or 'False' with a capital first letter.
            Properties[resultProperty] = result.ToString();

            Log(Level.Info, "Site " + (result ? "exists." : "does not exist."));
        }

        [TaskAttribute("resultProperty", Required = false)]
        [StringValidator(AllowEmpty = false)]
        public string ResultProperty
        {
            get { return resultProperty; }
            set { resultProperty = value; }
        }
    }

    [TaskName("IIS.Version")]
    public class IISVersionTask : Task
    {
        private string majorVersionProperty;

        private string minorVersionProperty;

        [TaskAttribute("majorVersionProperty", Required = true)]
        public string MajorVersionProperty
        {
            get { return majorVersionProperty; }
            set { majorVersionProperty = value; }
        }

        [TaskAttribute("minorVersionProperty", Required = true)]
        public string MinorVersionProperty
        {
            get { return minorVersionProperty; }
            set { minorVersionProperty = value; }
        }

        protected override void ExecuteTask()
        {
            // This task does not derive from IISTaskBase, so it has no server or site attributes
            // to pass here.
            System.Version version = IISHelper.GetIISVersion(string.Empty);
            Properties[MajorVersionProperty] = version.Major.ToString();
            Properties[MinorVersionProperty] = version.Minor.ToString();
        }
    }
}
