// Stand-in for NAnt's own tasks (not NAnt itself): property, echo, loadtasks, call and exec, and
// the mail task's attributes for the tasks that extend it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using NAnt.Core.Attributes;
using NAnt.Core.Types;

namespace NAnt.Core.Tasks
{
    [TaskName("property")]
    public class PropertyTask : Task
    {
        private string propertyName;
        private string value;

        [TaskAttribute("name", Required = true)]
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        [TaskAttribute("value", Required = true)]
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        protected override void ExecuteTask()
        {
            Properties[propertyName] = value;
        }
    }

    [TaskName("echo")]
    public class EchoTask : Task
    {
        private string message;

        [TaskAttribute("message")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// NAnt's echo also takes its message from inner text and can write to a file; this stub
        /// logs only the message attribute.
        /// </summary>
        protected override void ExecuteTask()
        {
            Log(Level.Info, message);
        }
    }

    /// <summary>
    /// Registers the tasks of an assembly; a relative path is taken from the build file's folder.
    /// </summary>
    [TaskName("loadtasks")]
    public class LoadTasksTask : Task
    {
        private string assemblyPath;

        [TaskAttribute("assembly", Required = true)]
        public string AssemblyPath
        {
            get { return assemblyPath; }
            set { assemblyPath = value; }
        }

        protected override void ExecuteTask()
        {
            Project.RegisterTasks(Assembly.LoadFrom(Project.GetFullPath(assemblyPath)));
        }
    }

    [TaskName("call")]
    public class CallTask : Task
    {
        private string targetName;

        [TaskAttribute("target", Required = true)]
        public string TargetName
        {
            get { return targetName; }
            set { targetName = value; }
        }

        protected override void ExecuteTask()
        {
            Project.Execute(targetName);
        }
    }

    /// <summary>
    /// Runs the program with its arguments and fails when it exits with a non-zero code. A value
    /// is one argument, quoted; a line is passed as it is.
    /// </summary>
    [TaskName("exec")]
    public class ExecTask : Task
    {
        private string programFileName;
        private List<Argument> arguments = new List<Argument>();

        [TaskAttribute("program", Required = true)]
        public string ProgramFileName
        {
            get { return programFileName; }
            set { programFileName = value; }
        }

        [BuildElementArray("arg", ElementType = typeof(Argument))]
        public List<Argument> Arguments
        {
            get { return arguments; }
            set { arguments = value; }
        }

        protected override void ExecuteTask()
        {
            var commandLine = string.Join(" ", arguments.Select(a => a.Line ?? "\"" + a.Value + "\""));
            Log(Level.Info, "{0} {1}", programFileName, commandLine);
            // Unlike NAnt's exec, the output is not captured or logged through the task, and
            // attributes such as workingdir and output are not supported; the child simply shares
            // this console.
            using (var process = Process.Start(new ProcessStartInfo(programFileName, commandLine) {UseShellExecute = false}))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(string.Format("External program failed: {0} (return code was {1})", programFileName, process.ExitCode));
                }
            }
        }
    }

    /// <summary>
    /// The mail task's attributes; a task that extends it does the sending.
    /// </summary>
    public abstract class MailTask : Task
    {
        /// <summary>
        /// NAnt's mail task sends the message over SMTP itself; this stub is abstract and only
        /// holds the attributes for a subclass.
        /// </summary>
        private string from;
        private string toList;
        private string mailhost;
        private string subject;
        private string message;
        private FileSet attachments = new FileSet();

        [TaskAttribute("from", Required = true)]
        public string From
        {
            get { return from; }
            set { from = value; }
        }

        [TaskAttribute("tolist", Required = true)]
        public string ToList
        {
            get { return toList; }
            set { toList = value; }
        }

        [TaskAttribute("mailhost")]
        public string Mailhost
        {
            get { return mailhost; }
            set { mailhost = value; }
        }

        [TaskAttribute("subject")]
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        [TaskAttribute("message")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        [BuildElement("attachments")]
        public FileSet Attachments
        {
            get { return attachments; }
            set { attachments = value; }
        }
    }
}
