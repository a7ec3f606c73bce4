/*
 * NAnt task "createTag" works from trunk only. It raises the project version through
 * IncreaseProjectVersion, then copies each dependency and the project from trunk to the "tag"
 * location, one ExecCopy per project.
 */
using NAnt.Core;
using NAnt.Core.Attributes;

using System;

namespace CustomNantTasks{
    [TaskName("createTag")]
    public class CreateTagTask : SvnRelatedTaskBase{
        private int incrementParam;
        private bool onlyProjectInfo;

        [TaskAttribute("incrementParam", Required = true)]
        [Int32Validator(MinValue = 0, MaxValue = 3)]
        public int IncrementParam{
            get { return incrementParam; }
            set { incrementParam = value; }
        }

        [TaskAttribute("onlyProjectInfo", Required = true)]
        [BooleanValidator]
        public bool OnlyProjectInfo{
            get { return onlyProjectInfo; }
            set { onlyProjectInfo = value; }
        }

        protected override void ExecuteTask(){
            if (ReposBranchKey != "trunk")
                throw new InvalidOperationException("Cannot create tag if ReposBranchKey != 'trunk'");
            // Loaded before the version increase, and CreateTag later reads versions from this
            // same object. It therefore tags whatever versions the object holds at that point.
            var pi = CallSvnTaskHelper.ExecLoadProjectInfo(this);
            if (pi == null)
                throw new InvalidOperationException("Project info not found for project " + ProjectName);
            // IncreaseOnlyLibs is always false here, and onlyProjectInfo is forwarded as
            // OnlyProjectInfo.
            CallSvnTaskHelper.ExecIncreaseLibsVersionTask(this, IncrementParam, false, OnlyProjectInfo);
            CreateTag(pi);
        }

        private void CreateTag(ProjectInfo projectInfo){
            // Dependencies are tagged first, each under its own name and version, then the main
            // project.
            foreach (var dependProject in projectInfo.dependsOn)
                ExecCopy(
                    SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey, dependProject.name, dependProject.version, null, null),
                    SvnPathHelper.BuildUrl(BaseSvnUrl, "tag", dependProject.name, dependProject.version, null, null),
                    string.Format("Creating tag {0}...", dependProject.version)
                );

            ExecCopy(
                    SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey, projectInfo.name, projectInfo.version, null, null),
                    SvnPathHelper.BuildUrl(BaseSvnUrl, "tag", projectInfo.name, projectInfo.version, null, null),
                    string.Format("Creating tag {0}...", projectInfo.version));
        }
    }
}
