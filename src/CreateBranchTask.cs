/*
 * NAnt task "createBranch" copies every dependency listed in the project info, then the project
 * itself, from the current repository location to the "branch" location at the same version. Each
 * copy is one ExecCopy call.
 */
using System;

using NAnt.Core.Attributes;


namespace CustomNantTasks{
    [TaskName("createBranch")]
    public class CreateBranchTask : SvnRelatedTaskBase{
        protected override void ExecuteTask(){
            // Only a tag or trunk source is accepted, and any other reposBranchKey throws before
            // project info is loaded.
            if (ReposBranchKey != "tag" && ReposBranchKey != "trunk")
                throw new InvalidOperationException("Cannot create branch if ReposBranchKey != 'tag' and ReposBranchKey != 'trunk'");
            var pi = CallSvnTaskHelper.ExecLoadProjectInfo(this);
            if (pi == null)
                throw new InvalidOperationException("Project info not found for project " + ProjectName);

            // Dependencies are copied before the project. BuildUrl gets null for both path and
            // custom branch, so no sub-path or custom branch enters either URL.
            foreach (var dependProject in pi.dependsOn)
                ExecCopy(
                        SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey,
                                dependProject.name, dependProject.version, null, null),
                        SvnPathHelper.BuildUrl(BaseSvnUrl, "branch",
                                dependProject.name, dependProject.version, null, null),
                        string.Format("Creating branch {0}...", dependProject.version));

            ExecCopy(
                    SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey,
                            pi.name, pi.version, null, null),
                    SvnPathHelper.BuildUrl(BaseSvnUrl, "branch",
                            pi.name, pi.version, null, null),
                    string.Format("Creating branch {0}...", pi.version));
        }
    }
}
