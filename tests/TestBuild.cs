using System;
using System.IO;
using System.Xml;
using NAnt.Core;
using Xunit;

// The tests share the console, the process's registry and port 25, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomNantTasks.Tests
{
    /// <summary>
    /// Runs a build file's "main" target through the stand-in NAnt host, with the library's tasks
    /// loaded as a user's build loads them, and keeps what the build printed.
    /// </summary>
    internal class TestBuild
    {
        public static readonly string RepoRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "cnt-" + Guid.NewGuid().ToString("N"));
        public readonly XmlDocument Document = new XmlDocument();
        public readonly Project Project;
        public string Output;

        public TestBuild(string tasks, string otherTargets = "")
        {
            Directory.CreateDirectory(Dir);
            Document.LoadXml(string.Format("<project><loadtasks assembly=\"{0}\"/><target name=\"main\">{1}</target>{2}</project>",
                typeof(CallTargetTask).Assembly.Location, tasks.Replace("$dir", Dir), otherTargets));
            Project = new Project(Document, Dir);
        }

        public string this[string name]
        {
            get { return Project.Properties[name]; }
        }

        public TestBuild Run()
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Project.Run(new[] {"main"});
            }
            finally
            {
                Console.SetOut(console);
                Output = output.ToString();
            }
            return this;
        }

        public static TestBuild Run(string tasks, string otherTargets = "")
        {
            return new TestBuild(tasks, otherTargets).Run();
        }
    }
}
