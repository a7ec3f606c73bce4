/*
 * Shared base for the IIS tasks, holding the required site name and the target server, whose
 * default '.' the derived tasks replace with the local machine name.
 */
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks.IISTasks
{
    public abstract class IISTaskBase : Task
    {
        private string serverName = ".";

        [TaskAttribute("server", Required = false)]
        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        private string siteName;

        [TaskAttribute("siteName", Required = true)]
        public string SiteName
        {
            get { return siteName; }
            set { siteName = value; }
        }
    }
}
