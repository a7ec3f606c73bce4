/*
 * Abstract base for the SVN tasks that holds the attributes they all declare. It runs SVN
 * operations by calling build-file targets named Svn.Export.new, Svn.Commit.new, Svn.Checkout.new
 * and Svn.Copy.new through CallTargetTask. Each helper passes its arguments as param elements, so
 * the target sees them as param.url, param.fileSysPath, param.message, param.fromUrl or
 * param.toUrl. The inner task shares this task's NAnt project and its properties.
 */
using NAnt.Core;
using NAnt.Core.Attributes;

using Evrano.Common.Extensions;

using System.Collections.Generic;
using System.IO;

using System;
namespace CustomNantTasks{
    public abstract class SvnRelatedTaskBase : Task{
        private string projectName;
        private string targetDir;
        private string baseSvnUrl;
        private string reposBranchKey;
        private string projectVersion;

        [TaskAttribute("projectName", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string ProjectName{
            get { return projectName; }
            set { projectName = value; }
        }

        [TaskAttribute("targetDir", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string TargetDir{
            get { return targetDir; }
            set { targetDir = value; }
        }

        [StringValidator(AllowEmpty = false)]
        [TaskAttribute("baseSvnUrl", Required = true)]
        public string BaseSvnUrl{
            get { return baseSvnUrl; }
            set { baseSvnUrl = value; }
        }

        [TaskAttribute("reposBranchKey", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string ReposBranchKey{
            get { return reposBranchKey; }
            set { reposBranchKey = value; }
        }

        /// <summary>
        /// Optional, and passed on to the loader and version tasks that CallSvnTaskHelper builds.
        /// </summary>
        [TaskAttribute("version", Required = false)]
        public string ProjectVersion{
            get { return projectVersion; }
            set { projectVersion = value; }
        }

        protected void ExecExport(string url, string fileSysPath){
            var task = new CallTargetTask{
                TargetName = "Svn.Export.new",
                Parameters = new List<CallTargetTask.ParamElement>{
                    new CallTargetTask.ParamElement{ParamName = "fileSysPath", Value = fileSysPath},
                    new CallTargetTask.ParamElement{ParamName = "url", Value = url},
                },
                Project = Project
            };
            // CreateDirectoryIfNotExists is called on fileSysPath before the target runs, and
            // ExecCheckout does the same.
            fileSysPath.CreateDirectoryIfNotExists();
            task.Execute();
        }

        protected void ExecCommit(string path, string message){
            // Surrounding whitespace is stripped before the path reaches the commit target.
            path = path.Trim();
            var task = new CallTargetTask{
                TargetName = "Svn.Commit.new",
                Parameters = new List<CallTargetTask.ParamElement>{
                    new CallTargetTask.ParamElement{ParamName = "fileSysPath", Value = path},
                    new CallTargetTask.ParamElement{ParamName = "message", Value = message},
                },
                Project = Project
            };
            task.Execute();
        }

        protected void ExecCheckout(string url, string fileSysPath){
            var task = new CallTargetTask{
                TargetName = "Svn.Checkout.new",
                Parameters = new List<CallTargetTask.ParamElement>{
                    new CallTargetTask.ParamElement{ParamName = "fileSysPath", Value = fileSysPath},
                    new CallTargetTask.ParamElement{ParamName = "url", Value = url},
                },
                Project = Project,
            };
            fileSysPath.CreateDirectoryIfNotExists();
            task.Execute();
        }

        protected void ExecCopy(string fromUrl, string toUrl, string message){
            // Takes only URLs and a message, so unlike export and checkout no local path is
            // involved.
            var task = new CallTargetTask{
                TargetName = "Svn.Copy.new",
                Parameters = new List<CallTargetTask.ParamElement>{
                    new CallTargetTask.ParamElement{ParamName = "toUrl", Value = toUrl},
                    new CallTargetTask.ParamElement{ParamName = "fromUrl", Value = fromUrl},
                    new CallTargetTask.ParamElement{ParamName = "message", Value = message},
                },
                Project = Project
            };
            task.Execute();
        }


        /// <summary>
        /// Static, so the numbering is shared by every instance in the process and never restarts
        /// while it runs.
        /// </summary>
        private static int counter;
        /// <summary>
        /// Captured once per instance when it is created, so all temp paths from one task share a
        /// folder.
        /// </summary>
        private readonly string ticks = DateTime.Now.Ticks.ToString();

        /// <summary>
        /// Returns TargetDir\&lt;ticks&gt;\&lt;n&gt;, where n is the next counter value. With
        /// counter at 0, two calls give ...\&lt;ticks&gt;\0 and ...\&lt;ticks&gt;\1, and a later
        /// task instance gets its own ticks folder but continues at 2.
        /// </summary>
        protected string GetNextTempPath(){
            var pathRoot = Path.Combine(TargetDir, ticks);
            var nextPathPart = counter++;
            return Path.Combine(pathRoot, nextPathPart.ToString());
        }
    }
}
