/*
 * Loads projectInfo.xml for a project and for each of its direct dependencies, either from a given
 * file or by checking out the project's Info folder from Subversion into a temp directory. Each
 * loaded ProjectInfo is added to Registry under 'pi.' plus the project name. Its build projects,
 * free-form properties and library version are then published as build properties. The root's
 * dependsOn entries are replaced in place by the fully loaded infos of the dependencies.
 */
using System.IO;
using CustomNantTasks.DataModel;
using NAnt.Core;
using NAnt.Core.Attributes;
using Evrano.Common.Data;

namespace CustomNantTasks
{
    [TaskName("loadProjectInfo")]
    public class LoadProjectInfoTask : SvnRelatedTaskBase
    {
        private string filePath;

        [TaskAttribute("path", Required = false)]
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        protected override void ExecuteTask()
        {
            var projectInfo = LoadProjectInfo(ProjectName, ProjectVersion, FilePath, true);
            
            Log(Level.Info, ProjectName + " project info loaded successfully.");

            Log(Level.Info, "Looking for project info for dependent projects...");
            for (int i = 0; i < projectInfo.dependsOn.Count; i++)
            {
                var subproject = projectInfo.dependsOn[i];
                // Dependencies are always checked out rather than read from the path attribute,
                // and their own dependencies are not followed.
                var subprojInfo = LoadProjectInfo(subproject.name, subproject.version, null);
                projectInfo.dependsOn[i] = subprojInfo;

                Log(Level.Info, subprojInfo.name + " project info loaded successfully.");
            }
        }

        private ProjectInfo LoadProjectInfo(string projectName, string projectVersion, string filePath, bool isRootProj = false)
        {
            string fileInfoPath, checkoutBranch, checkoutUrl, tempPath;
            if (!string.IsNullOrEmpty(filePath))
            {
                fileInfoPath = filePath;
            }
            else
            {
                // Only the root project in 'lastTag' mode is read from trunk; dependencies use the
                // branch key unchanged.
                checkoutBranch = isRootProj && ReposBranchKey == "lastTag" ? "trunk" : ReposBranchKey;
                checkoutUrl = SvnPathHelper.BuildUrl(BaseSvnUrl, checkoutBranch, projectName, projectVersion, "/Info");
                tempPath = GetNextTempPath();

                ExecCheckout(checkoutUrl, tempPath);

                fileInfoPath = Path.Combine(tempPath, "projectInfo.xml");
            }

            var fileContent = File.ReadAllText(fileInfoPath);
            var projectInfo = EntityBase<ProjectInfo>.Deserialize(fileContent);

            Registry.Add("pi." + projectName, projectInfo);

            // This is the file that UpdateProjectInfoOnDiskAndCommit in the version-increase task
            // later loads, saves and commits.
            projectInfo.FileOnDisk = fileInfoPath;

            if (projectInfo.buildProjects != null)
            {
                foreach (var buildProject in projectInfo.buildProjects)
                {
                    // For a key 'web', buildProject.proj.web gets projectPath joined with
                    // projectName plus '.csproj', buildProject.name.web the name, and
                    // buildProject.output.web projectPath joined with buildResultPath.
                    Properties["buildProject.proj." + buildProject.key] = Path.Combine(buildProject.projectPath, buildProject.projectName) + ".csproj";
                    Properties["buildProject.name." + buildProject.key] = buildProject.projectName;
                    Properties["buildProject.output." + buildProject.key] = Path.Combine(buildProject.projectPath, buildProject.buildResultPath);
                }
            }

            if (projectInfo.properties != null)
            {
                foreach (var property in projectInfo.properties)
                {
                    Properties[property.name] = property.value;
                }
            }

            // Keyed by the name stored in the file, not by the name used for the lookup.
            Properties["project.version." + projectInfo.name] = projectInfo.versionLibs;

            return projectInfo;
        }
    }

}
