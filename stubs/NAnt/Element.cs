// Stand-in for NAnt's Element and Task (not NAnt itself): an element is configured from its XML
// node, and a task is an element that runs.
using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using NAnt.Core.Attributes;

namespace NAnt.Core
{
    public enum Level
    {
        Info
    }

    public class Element
    {
        private Project project;

        public Project Project
        {
            get { return project; }
            set { project = value; }
        }

        public PropertyDictionary Properties
        {
            get { return project.Properties; }
        }

        /// <summary>
        /// Called after the attributes and child elements are set, with the element's own node.
        /// </summary>
        protected virtual void InitializeElement(XmlNode elementNode)
        {
        }

        /// <summary>
        /// Sets each [TaskAttribute] from the node's attributes, with ${name} expanded, and builds
        /// the [BuildElementArray] and [BuildElement] children.
        /// </summary>
        internal void Initialize(XmlNode node)
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                var attribute = (TaskAttributeAttribute) Attribute.GetCustomAttribute(property, typeof(TaskAttributeAttribute));
                var xmlAttribute = attribute == null ? null : node.Attributes[attribute.Name];
                if (xmlAttribute != null)
                {
                    var value = project.ExpandProperties(xmlAttribute.Value);
                    property.SetValue(this, Convert.ChangeType(value, property.PropertyType), null);
                }

                var array = (BuildElementArrayAttribute) Attribute.GetCustomAttribute(property, typeof(BuildElementArrayAttribute));
                if (array != null)
                {
                    var list = (IList) property.GetValue(this, null);
                    foreach (XmlNode child in node.SelectNodes(array.Name))
                    {
                        list.Add(CreateElement(array.ElementType, child));
                    }
                }

                var single = (BuildElementAttribute) Attribute.GetCustomAttribute(property, typeof(BuildElementAttribute));
                var singleNode = single == null ? null : node.SelectSingleNode(single.Name);
                if (singleNode != null)
                {
                    property.SetValue(this, CreateElement(property.PropertyType, singleNode), null);
                }
            }
            InitializeElement(node);
        }

        private Element CreateElement(Type type, XmlNode node)
        {
            var element = (Element) Activator.CreateInstance(type, true);
            element.Project = project;
            element.Initialize(node);
            return element;
        }
    }

    public abstract class Task : Element
    {
        private bool verbose;

        [TaskAttribute("verbose")]
        public bool Verbose
        {
            get { return verbose; }
            set { verbose = value; }
        }

        public void Execute()
        {
            ExecuteTask();
        }

        protected abstract void ExecuteTask();

        /// <summary>
        /// Prints "[taskname] text"; the message is a format string only when arguments are given.
        /// </summary>
        public void Log(Level messageLevel, string message, params object[] args)
        {
            var name = (TaskNameAttribute) Attribute.GetCustomAttribute(GetType(), typeof(TaskNameAttribute));
            Console.WriteLine("[{0}] {1}", name.Name, args.Length == 0 ? message : string.Format(message, args));
        }
    }
}
