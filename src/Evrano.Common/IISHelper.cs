/*
 * Manages IIS sites on this or another server. The InetStp registry key gives the IIS version and
 * install path, and applicationHost.config is then edited directly as XML. IISHelperFactory only
 * constructs an IISHelper. The constructor loads the file once into an in-memory XmlDocument that
 * every later call shares, and each edit writes the whole document back at once. The static
 * helpers read only the registry, to check the IIS and .NET Framework versions without any config
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

namespace Evrano.Common.Helpers.IIS
{
    public static class IISHelperFactory
    {
        public static IISHelper Create(string serverName)
        {
            return new IISHelper(serverName);
        }
    }

    /// <summary>
    /// Reads a server's IIS version from its registry and keeps its sites in IIS's
    /// applicationHost.config, saving each change to that file.
    /// </summary>
    public class IISHelper
    {
        /// <summary>
        /// XPath to the sites element: lookups by name, id numbering and new sites all start from
        /// it.
        /// </summary>
        private const string SitesPath = "/configuration/system.applicationHost/sites";

        private readonly Version version;

        private readonly string configPath;

        /// <summary>
        /// Filled once in the constructor; each edit changes this document and then saves all of it
        /// to configPath.
        /// </summary>
        private readonly XmlDocument config = new XmlDocument();

        public IISHelper(string serverName)
        {
            string installPath;
            using (var inetStp = OpenInetStp(serverName))
            {
                version = ReadVersion(inetStp);
                installPath = (string) inetStp.GetValue("InstallPath");
            }
            // Another server's file is reached through its admin share, e.g. \\server\C$\...
            if (!IsLocal(serverName)) installPath = @"\\" + serverName + @"\" + installPath.Replace(':', '$');
            configPath = Path.Combine(Path.Combine(installPath, "config"), "applicationHost.config");
            // Throws when the file cannot be read, so an instance exists only once its config has
            // loaded.
            config.Load(configPath);
        }

        public Version Version
        {
            get { return version; }
        }

        public bool CheckSiteExists(string name)
        {
            return FindSite(name) != null;
        }

        /// <summary>
        /// Adds a site with one http binding on the port and the next free id.
        /// </summary>
        public void CreateSite(string name, int port, string path)
        {
            var sites = config.SelectSingleNode(SitesPath);
            // Uses the largest existing id plus one, not the lowest gap: ids 1, 2 and 5 give 6.
            // With no sites, DefaultIfEmpty(0) gives 1. int.Parse throws on a non-numeric id.
            var id = sites.SelectNodes("site/@id").Cast<XmlNode>().Select(n => int.Parse(n.Value)).DefaultIfEmpty(0).Max() + 1;

            var site = config.CreateElement("site");
            site.SetAttribute("name", name);
            site.SetAttribute("id", id.ToString());
            // The root application and its root virtual directory, both at path "/", are the
            // elements ChangeSitePath later looks up.
            var application = AppendElement(site, "application", "path", "/");
            AppendElement(application, "virtualDirectory", "path", "/").SetAttribute("physicalPath", path);
            // Port 8080 gives "*:8080:", meaning any address, that port and an empty host name.
            AppendElement(AppendElement(site, "bindings", null, null), "binding", "protocol", "http")
                .SetAttribute("bindingInformation", string.Format("*:{0}:", port));
            sites.AppendChild(site);
            // No check is made for an existing site of the same name; CheckSiteExists answers that
            // separately.
            config.Save(configPath);
        }

        /// <summary>
        /// Sets the root path when a new path is given, and the http port unless newPort is -1.
        /// </summary>
        public void ChangeSitePath(string name, string newPath, int newPort)
        {
            // GetSite throws InvalidOperationException for an unknown name before anything is
            // changed or saved.
            var site = GetSite(name);
            if (!string.IsNullOrEmpty(newPath))
            {
                ((XmlElement) site.SelectSingleNode("application[@path='/']/virtualDirectory[@path='/']")).SetAttribute("physicalPath", newPath);
            }
            if (newPort != -1)
            {
                // Only the first http binding is changed; bindings of other protocols keep their
                // ports.
                var binding = (XmlElement) site.SelectSingleNode("bindings/binding[@protocol='http']");
                // bindingInformation is "address:port:host".
                var parts = binding.GetAttribute("bindingInformation").Split(':');
                // For "*:80:" the parts are "*", "80" and "", so port 8080 gives "*:8080:" with
                // address and host kept.
                parts[1] = newPort.ToString();
                binding.SetAttribute("bindingInformation", string.Join(":", parts));
            }
            // Saved even when newPath is empty and newPort is -1, that is, when nothing changed.
            config.Save(configPath);
        }

        public void RemoveSite(string name)
        {
            var site = GetSite(name);
            // Removing the site element also drops its applications and bindings, which are its
            // children.
            site.ParentNode.RemoveChild(site);
            config.Save(configPath);
        }

        public static Version GetIISVersion(string serverName)
        {
            using (var inetStp = OpenInetStp(serverName))
            {
                return ReadVersion(inetStp);
            }
        }

        /// <summary>
        /// True when an NDP subkey, or its Full subkey, is installed with the same major version
        /// and at least the minor one, so 4.8 answers for 4.0.
        /// </summary>
        public static bool IsNetInstalled(string serverName, Version version)
        {
            using (var ndp = OpenLocalMachine(serverName).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {
                if (ndp == null) return false;
                // Each subkey is checked both itself and through its Full child, because some
                // framework versions keep Install and Version only under Full; the first match
                // returns true.
                foreach (var name in ndp.GetSubKeyNames())
                {
                    using (var key = ndp.OpenSubKey(name))
                    using (var full = key.OpenSubKey("Full"))
                    {
                        if (IsInstalled(key, version) || (full != null && IsInstalled(full, version))) return true;
                    }
                }
            }
            return false;
        }

        private static bool IsInstalled(RegistryKey key, Version version)
        {
            var installed = key.GetValue("Version") as string;
            // Equals compares against a boxed int 1, so a missing Install value, 0 or a non-DWORD
            // value all count as not installed.
            if (!Equals(key.GetValue("Install"), 1) || installed == null) return false;
            // new Version throws on a malformed string, including one with only a major part.
            var installedVersion = new Version(installed);
            // Installed 4.8.03761 checked against 4.0 gives 4 == 4 and 8 >= 0, so true; checked
            // against 3.5 the majors differ, so false.
            return installedVersion.Major == version.Major && installedVersion.Minor >= version.Minor;
        }

        private XmlElement FindSite(string name)
        {
            // Matches the first site whose name equals the argument exactly, case included; gives
            // null when none does.
            return (XmlElement) config.SelectSingleNode(string.Format("{0}/site[@name='{1}']", SitesPath, name));
        }

        private XmlElement GetSite(string name)
        {
            var site = FindSite(name);
            // The editing methods call this so that an unknown name fails with a message instead
            // of a NullReferenceException.
            if (site == null) throw new InvalidOperationException(string.Format("Site '{0}' does not exist.", name));
            return site;
        }

        private XmlElement AppendElement(XmlElement parent, string name, string attribute, string value)
        {
            var element = config.CreateElement(name);
            // A null attribute name adds no attribute, as for the bindings element.
            if (attribute != null) element.SetAttribute(attribute, value);
            parent.AppendChild(element);
            return element;
        }

        private static Version ReadVersion(RegistryKey inetStp)
        {
            // Both values are cast to int; the cast throws if either value is missing or not a
            // DWORD.
            return new Version((int) inetStp.GetValue("MajorVersion"), (int) inetStp.GetValue("MinorVersion"));
        }

        private static RegistryKey OpenInetStp(string serverName)
        {
            var inetStp = OpenLocalMachine(serverName).OpenSubKey(@"SOFTWARE\Microsoft\InetStp");
            // A missing InetStp key is taken to mean that IIS is not installed there.
            if (inetStp == null) throw new InvalidOperationException(string.Format("IIS is not installed on server '{0}'.", serverName));
            return inetStp;
        }

        private static bool IsLocal(string serverName)
        {
            // Only null, empty or the exact machine name count as local, so "localhost" or the
            // name in another case goes through the remote path.
            return string.IsNullOrEmpty(serverName) || serverName == Environment.MachineName;
        }

        /// <summary>
        /// The local machine's registry, or another server's through the remote registry.
        /// </summary>
        private static RegistryKey OpenLocalMachine(string serverName)
        {
            // OpenRemoteBaseKey throws when the server's registry cannot be reached.
            return IsLocal(serverName) ? Registry.LocalMachine : RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, serverName);
        }
    }
}
