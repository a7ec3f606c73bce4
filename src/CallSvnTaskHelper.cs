/*
 * Builds LoadProjectInfoTask and IncreaseProjectVersion instances from the settings of an existing
 * SVN task and runs them in-process. Callers therefore reuse their own projectName, targetDir,
 * baseSvnUrl, reposBranchKey, version and NAnt project. Loaded project info is read from the
 * Registry under "pi." plus the project name.
 */
using CustomNantTasks.DataModel;

namespace CustomNantTasks{
    public class CallSvnTaskHelper{
        public static ProjectInfo ExecLoadProjectInfo(SvnRelatedTaskBase otherTask){
            // Returns the cached entry when one exists, so a second call for the same project name
            // does not rerun the loader.
            var pi = Registry.Get<ProjectInfo>("pi." + otherTask.ProjectName);
            if (pi != null)
                return pi;
            var task = new LoadProjectInfoTask{
                BaseSvnUrl = otherTask.BaseSvnUrl,
                ProjectName = otherTask.ProjectName,
                TargetDir = otherTask.TargetDir,
                ReposBranchKey = otherTask.ReposBranchKey,
                ProjectVersion = otherTask.ProjectVersion,
                Project = otherTask.Project,
            };
            task.Execute();
            // Null when the loader stored nothing under this key, and every caller shown throws on
            // null.
            return Registry.Get<ProjectInfo>("pi." + otherTask.ProjectName);
        }

        public static void ExecIncreaseLibsVersionTask(SvnRelatedTaskBase otherTask, int incrementParam, bool increaseOnlyLibs, bool increaseOnlyProjectInfo){
            var task = new IncreaseProjectVersion{
                BaseSvnUrl = otherTask.BaseSvnUrl,
                IncreaseOnlyLibs = increaseOnlyLibs,
                ProjectName = otherTask.ProjectName,
                ProjectVersion = otherTask.ProjectVersion,
                ReposBranchKey = otherTask.ReposBranchKey,
                TargetDir = otherTask.TargetDir,

                IncrementParam = incrementParam,
                Project = otherTask.Project,
                OnlyProjectInfo = increaseOnlyProjectInfo,
            };
            task.Execute();
        }
    }

}
