/*
 * NAnt task "checkoutProject" exports the SVN paths listed for one checkout key of a project, then
 * those of each dependency the checkout names. Project info comes from CallSvnTaskHelper, so it is
 * loaded once per project name. Each path becomes a URL through SvnPathHelper.BuildUrl and is
 * exported under TargetDir into a folder named after its project.
 */
using System;
using System.Linq;
using System.IO;
using NAnt.Core;
using NAnt.Core.Attributes;
using Evrano.Common.Extensions;


namespace CustomNantTasks{
    [TaskName("checkoutProject")]
    public class CheckoutProjectTask : SvnRelatedTaskBase{
        private string key;
        private string customBranchKey;

        [TaskAttribute("key", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string Key{
            get { return key; }
            set { key = value; }
        }

        [TaskAttribute("customBranchKey", Required = false)]
        public string CustomBranchKey{
            get { return customBranchKey; }
            set { customBranchKey = value; }
        }

        protected override void ExecuteTask(){
            Log(Level.Info, "-----------------------------------------------------------");
            ProjectInfo pi = CallSvnTaskHelper.ExecLoadProjectInfo(this);
            if (pi == null)
                throw new InvalidOperationException("Project info not found for project " + ProjectName);
            // Takes the first checkout with a matching key, and a project with no such key aborts
            // before any export.
            var checkout = pi.checkouts.FirstOrDefault(x => x.key == this.Key);
            if (checkout == null)
                throw new ArgumentException("Checkout section for key '" + Key + "' not found in project info");
            foreach (var path in checkout.path){
                // Example: TargetDir "C:\build", project "Core" and path "src/lib" export to
                // "C:\build\Core\src\lib". The task's customBranchKey attribute is passed as the
                // branch.
                ExecExport(SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey,
                        pi.name, pi.version, path, CustomBranchKey),
                        Path.Combine(Path.Combine(TargetDir, pi.name), UrlRelativePathToFilesys(path)));
            }
            Log(Level.Info, "Checkout dependencies--------------------------------------");

            foreach (var prj in checkout.depends){
                // Each depends name must match a project name in dependsOn, which supplies that
                // dependency's version and branch.
                ProjectInfo depends = pi.dependsOn.FirstOrDefault(x => x.name == prj);
                if (depends == null){
                    throw new InvalidOperationException(
                            "Checkout section contains invalid dependency on " + prj + ". Such project not found in 'dependsOn' section.");
                }
                // A dependency without a checkout for this key falls back to its checkout keyed
                // "all".
                var checkout2 = depends.checkouts.FirstOrDefault(x => x.key == this.Key) ?? depends.checkouts.FirstOrDefault(x => x.key == "all");
                if (checkout2 == null){
                    throw new InvalidOperationException(string.Format("Checkouts section with key '{0}' or key 'all' not found for project '{1}'", Key, depends.name));
                }
                foreach (var path in checkout2.path){
                    // Dependencies use their own customBranchName from project info, not the
                    // task's customBranchKey. Their paths are also trimmed after slash conversion.
                    ExecExport(SvnPathHelper.BuildUrl(BaseSvnUrl, ReposBranchKey,
                            depends.name, depends.version, path, depends.customBranchName),
                            Path.Combine(Path.Combine(TargetDir, depends.name), UrlRelativePathToFilesys(path).Trim()));
                }
            }
            Log(Level.Info, "End--------------------------------------------------------");
        }

        private static string UrlRelativePathToFilesys(string urlPath){
            return urlPath.Replace('/', '\\');
        }
    }
}
