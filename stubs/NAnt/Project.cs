// Stand-in for NAnt's Project and PropertyDictionary (not NAnt itself): reads a build file's
// targets, makes each task from its XML node and runs it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using NAnt.Core.Attributes;

namespace NAnt.Core
{
    public class PropertyDictionary
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// An unset property reads as null.
        /// </summary>
        public string this[string name]
        {
            get { return Contains(name) ? values[name] : null; }
            set { values[name] = value; }
        }

        public bool Contains(string name)
        {
            return values.ContainsKey(name);
        }

        public void Remove(string name)
        {
            values.Remove(name);
        }
    }

    public class Project
    {
        private static readonly Regex propertyReference = new Regex(@"\$\{(?<name>[^}]+)\}");
        private readonly XmlDocument document;
        private readonly string baseDirectory;
        private readonly PropertyDictionary properties = new PropertyDictionary();
        private readonly Dictionary<string, Type> taskTypes = new Dictionary<string, Type>();

        public Project(XmlDocument document, string baseDirectory)
        {
            this.document = document;
            this.baseDirectory = baseDirectory;
            properties["nant.project.basedir"] = baseDirectory;
            RegisterTasks(Assembly.GetExecutingAssembly());
        }

        public PropertyDictionary Properties
        {
            get { return properties; }
        }

        public string BaseDirectory
        {
            get { return baseDirectory; }
        }

        /// <summary>
        /// Runs the tasks that stand directly in &lt;project&gt;, then the given targets, or the
        /// default target when none is given.
        /// </summary>
        public void Run(IList<string> targets)
        {
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node is XmlElement && node.Name != "target") RunTask((XmlElement) node);
            }
            if (targets.Count == 0 && document.DocumentElement.HasAttribute("default"))
            {
                targets = new[] {document.DocumentElement.GetAttribute("default")};
            }
            foreach (var target in targets)
            {
                Execute(target);
            }
        }

        public void Execute(string targetName)
        {
            // A target's depends, if and unless attributes are ignored here, whereas NAnt runs a
            // target's dependencies first and honours its conditions.
            var target = document.DocumentElement.SelectSingleNode(string.Format("target[@name='{0}']", targetName));
            if (target == null)
            {
                throw new ArgumentException(string.Format("Target '{0}' does not exist in this project.", targetName));
            }
            Console.WriteLine("{0}:", targetName);
            foreach (XmlNode node in target.ChildNodes)
            {
                if (node is XmlElement) RunTask((XmlElement) node);
            }
        }

        /// <summary>
        /// Registers every Task subclass with a [TaskName] in the assembly, internal ones too.
        /// </summary>
        internal void RegisterTasks(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                var name = (TaskNameAttribute) Attribute.GetCustomAttribute(type, typeof(TaskNameAttribute));
                if (name != null && typeof(Task).IsAssignableFrom(type)) taskTypes[name.Name] = type;
            }
        }

        internal string ExpandProperties(string value)
        {
            // The whole text between ${ and } is taken as a property name; NAnt itself evaluates
            // expressions and functions there.
            return propertyReference.Replace(value, match =>
            {
                var name = match.Groups["name"].Value;
                if (!properties.Contains(name))
                {
                    throw new ArgumentException(string.Format("Property '{0}' has not been set.", name));
                }
                return properties[name];
            });
        }

        internal string GetFullPath(string path)
        {
            return Path.GetFullPath(Path.Combine(baseDirectory, path));
        }

        private void RunTask(XmlElement node)
        {
            Type type;
            if (!taskTypes.TryGetValue(node.Name, out type))
            {
                throw new ArgumentException(string.Format("Invalid element <{0}>. Unknown task or datatype.", node.Name));
            }
            var task = (Task) Activator.CreateInstance(type, true);
            task.Project = this;
            task.Initialize(node);
            // The if, unless and failonerror attributes that NAnt accepts on every task are not
            // read here, so the task always runs and any exception fails the build.
            task.Execute();
        }
    }
}
