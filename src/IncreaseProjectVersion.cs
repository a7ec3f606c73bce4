/*
 * Bumps a project's version numbers in its project info file and in its libraries' AssemblyInfo.cs
 * files, committing each change to Subversion. ExecuteTask loads the project info, and
 * IncreaseProjectVersionActions computes the new version for the root and for each direct
 * dependency. UpdateProjectInfoOnDiskAndCommit writes the version attributes back into the XML and
 * commits it. Unless OnlyProjectInfo is set, each listed library is checked out into a new temp
 * directory and its assembly version attributes are rewritten before one combined commit.
 * SetLibsVersionTemp applies the loaded versionLibs values to libraries already checked out under
 * a given root, without incrementing or committing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks
{
    [TaskName("increaseProjectVersion")]
    public class IncreaseProjectVersion : SvnRelatedTaskBase
    {
        private const string avPattern = "[assembly: AssemblyVersion(\"{0}\")]";
        private const string avfPattern = "[assembly: AssemblyFileVersion(\"{0}\")]";
        private int incrementParam;
        private bool increaseOnlyLibs;
        private bool onlyProjectInfo;
        /// <summary>
        /// Both patterns match only four-part versions with one to five digits per part and this
        /// exact spacing, so attributes such as '1.0.*' are left unchanged.
        /// </summary>
        private readonly Regex versionAttributeRegex = new Regex(@"\[assembly: AssemblyVersion\(""(?<ver>\d{1,5}\.\d{1,5}\.\d{1,5}\.\d{1,5})""\)\]");
        private readonly Regex fileVersionAttributeRegex = new Regex(@"\[assembly: AssemblyFileVersion\(""(?<ver>\d{1,5}\.\d{1,5}\.\d{1,5}\.\d{1,5})""\)\]");

        /// <summary>
        /// 0 bumps the revision, 1 the build, 2 the minor and 3 the major part; see
        /// IncreaseVersion.
        /// </summary>
        [TaskAttribute("incrementParam", Required = true)]
        [Int32Validator(MinValue = 0, MaxValue = 3)]
        public int IncrementParam
        {
            get { return incrementParam; }
            set { incrementParam = value; }
        }

        [TaskAttribute("onlyLibs", Required = false)]
        [BooleanValidator]
        public bool IncreaseOnlyLibs
        {
            get { return increaseOnlyLibs; }
            set { increaseOnlyLibs = value; }
        }

        [TaskAttribute("onlyProjectInfo", Required = false)]
        [BooleanValidator]
        public bool OnlyProjectInfo
        {
            get { return onlyProjectInfo; }
            set { onlyProjectInfo = value; }
        }

        protected override void ExecuteTask()
        {
            if (IncreaseOnlyLibs)
            {
                // Library-only increments are limited to the trunk, branch and releaseBranch keys.
                if (ReposBranchKey != "trunk" && ReposBranchKey != "branch" && ReposBranchKey != "releaseBranch")
                {
                    throw new InvalidOperationException("Increasing only libs version allowed when ReposBranchKey == 'trunk' or ReposBranchKey =='branch'");
                }
            }

            var projectInfo = CallSvnTaskHelper.ExecLoadProjectInfo(this);
            if (projectInfo == null) throw new InvalidOperationException("Project info not found for project " + ProjectName);

            // Dependencies are updated and committed inside this call, so the root's info file is
            // written and committed last.
            IncreaseProjectVersionActions(projectInfo, true);

            UpdateProjectInfoOnDiskAndCommit(projectInfo);
        }

        private void UpdateProjectInfoOnDiskAndCommit(ProjectInfo projectInfo)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(projectInfo.FileOnDisk);

            // In library-only mode version still holds the loaded value, because only versionLibs
            // was changed.
            SetValueByXpath(xmlDoc, "/project/@version", projectInfo.version);
            SetValueByXpath(xmlDoc, "/project/@versionLibs", projectInfo.versionLibs);

            foreach (var subProjectInfo in projectInfo.dependsOn)
            {
                // Each dependency entry in this file receives the version held in that
                // dependency's ProjectInfo after the recursive call; a name without a matching
                // node makes SetValueByXpath throw.
                SetValueByXpath(xmlDoc, string.Format("/project/dependsOn/project[@name='{0}']/@version", subProjectInfo.name), subProjectInfo.version);
            }

            xmlDoc.Save(projectInfo.FileOnDisk);
            // The commit covers the directory that holds the info file.
            ExecCommit(Path.GetDirectoryName(projectInfo.FileOnDisk), GetCommitMessage(projectInfo.versionLibs));
        }

        private static void SetValueByXpath(XmlDocument doc, string path, string value)
        {
            var pn = doc.CreateNavigator().SelectSingleNode(path);
            if (pn == null) throw new InvalidOperationException(string.Format("Node not found by path: '{0}'", path));

            pn.SetValue(value);
        }

        private void IncreaseProjectVersionActions(ProjectInfo projectInfo, bool includeSubprojects)
        {
            string newVersion;
            // In the normal mode version and versionLibs both become the bumped project version;
            // in library-only mode version is left alone and versionLibs is bumped from its own
            // value.
            if (!IncreaseOnlyLibs)
            {
                projectInfo.version = newVersion = IncreaseVersion(projectInfo.version, this.IncrementParam);
            }
            else
            {
                newVersion = IncreaseVersion(projectInfo.versionLibs, IncrementParam); //onlyLibs=true
            }
            projectInfo.versionLibs = newVersion;

            Log(Level.Info, "New version: " + newVersion);

            // The recursive call passes false, so only direct dependencies are processed, each
            // fully updated and committed before this project's libraries are touched.
            if (includeSubprojects)
            {
                foreach (var subproject in projectInfo.dependsOn)
                {
                    IncreaseProjectVersionActions(subproject, false);
                    UpdateProjectInfoOnDiskAndCommit(subproject);
                }
            }

            // With OnlyProjectInfo set, no library checkouts or AssemblyInfo edits happen for this
            // project.
            if (OnlyProjectInfo) return;

            var checkoutPaths = new List<string>();

            //AssemblyInfo versions increase
            string svnPathToCheckout;
            string outDir;
            foreach (var libSet in projectInfo.libs)
            {
                foreach (string lib in libSet.lib)
                {
                    // The URL uses projectInfo.version, which in the normal mode has already been
                    // replaced by the new value above.
                    svnPathToCheckout = SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey, projectInfo.name, projectInfo.version, Path.Combine(libSet.checkoutPath, lib));
                    outDir = GetNextTempPath();

                    ExecCheckout(svnPathToCheckout, outDir);
                    checkoutPaths.Add(outDir);
                }
            }

            //Update version attributes
            var finalCommitPaths = new StringBuilder();
            string assemblyInfo;
            foreach (string checkoutPath in checkoutPaths)
            {
                // All checkout paths are joined with spaces into one argument for a single commit,
                // leaving a trailing space.
                finalCommitPaths.Append(checkoutPath).Append(" ");
                assemblyInfo = Path.Combine(checkoutPath, "AssemblyInfo.cs");
                UpdateVersionInFile(assemblyInfo, newVersion);
            }

            // No commit is made when the project lists no libraries.
            if (checkoutPaths.Count > 0) ExecCommit(finalCommitPaths.ToString(), GetCommitMessage(newVersion));
        }

        protected static string GetCommitMessage(string newVersion)
        {
            return string.Format("Committing new project version {0}...", newVersion);
        }

        public static string IncreaseVersion(string version, int incrementParam)
        {
            // System.Version throws on text it cannot parse; with fewer than four parts, Build or
            // Revision is -1.
            var currentVersion = new System.Version(version);

            var major = currentVersion.Major + (incrementParam == 3 ? 1 : 0);
            var minor = incrementParam > 2 ? 0 : currentVersion.Minor + (incrementParam == 2 ? 1 : 0);
            var build = incrementParam > 1 ? 0 : currentVersion.Build + (incrementParam == 1 ? 1 : 0);
            var revision = incrementParam > 0 ? 0 : currentVersion.Revision + 1;

            // Each part is padded to five digits to fit the regexes; a part above 99999 prints six
            // digits and would no longer match on the next run.
            return string.Format(@"{0:00000}.{1:00000}.{2:00000}.{3:00000}", major, minor, build, revision);
        }

        protected void UpdateVersionInFile(string filePath, string newVersion)
        {
            var assemblyContent = File.ReadAllText(filePath);
            // Every matching attribute is replaced whole by a newly formatted one, so
            // AssemblyVersion and AssemblyFileVersion end up with the same version.
            var updated = versionAttributeRegex.Replace(assemblyContent, (match) => string.Format(avPattern, newVersion));
            updated = fileVersionAttributeRegex.Replace(updated, (match) => string.Format(avfPattern, newVersion));
            File.WriteAllText(filePath, updated);
        }
    }

    [TaskName("setLibsVersionTemp")]
    public class SetLibsVersionTemp : IncreaseProjectVersion
    {
        private string checkoutRootDir;

        [TaskAttribute("checkoutRootDir", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string CheckoutRootDir
        {
            get { return checkoutRootDir; }
            set { checkoutRootDir = value; }
        }

        protected override void ExecuteTask()
        {
            // Unlike the base task, releaseBranch is not accepted here for library-only mode.
            if (IncreaseOnlyLibs)
            {
                if (ReposBranchKey != "trunk" && ReposBranchKey != "branch")
                {
                    throw new InvalidOperationException("Increasing only libs version allowed when ReposBranchKey == 'trunk' or ReposBranchKey =='branch'");
                }
            }

            var projectInfo = CallSvnTaskHelper.ExecLoadProjectInfo(this);
            if (projectInfo == null) throw new InvalidOperationException("Project info not found for project " + ProjectName);

            // No increment happens: the versionLibs values already in the loaded project infos are
            // written into the checked-out files.
            IncreaseLibsVersionTemp(projectInfo, true);
        }

        private void IncreaseLibsVersionTemp(ProjectInfo projectInfo, bool includeSubprojects)
        {
            Log(Level.Info, "Set libs version: " + projectInfo.versionLibs);

            if (includeSubprojects)
            {
                foreach (var subproject in projectInfo.dependsOn)
                {
                    IncreaseLibsVersionTemp(subproject, false);
                }
            }

            string assemblyInfo;
            foreach (var libSet in projectInfo.libs)
            {
                foreach (string lib in libSet.lib)
                {
                    // Files are expected at CheckoutRootDir/project
                    // name/checkoutPath/lib/AssemblyInfo.cs; a missing file makes File.ReadAllText
                    // throw.
                    var libDir = Path.Combine(Path.Combine(Path.Combine(CheckoutRootDir, projectInfo.name), libSet.checkoutPath), lib);
                    assemblyInfo = Path.Combine(libDir, "AssemblyInfo.cs");
                    UpdateVersionInFile(assemblyInfo, projectInfo.versionLibs);
                }
            }
        }
    }
}
