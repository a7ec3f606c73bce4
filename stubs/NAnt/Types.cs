// Stand-in for NAnt's types (not NAnt itself): a program argument and a set of named files.
using System.Collections.Generic;
using System.Xml;
using NAnt.Core.Attributes;

namespace NAnt.Core.Types
{
    public class Argument : Element
    {
        private string value;
        private string line;

        [TaskAttribute("value")]
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        [TaskAttribute("line")]
        public string Line
        {
            get { return line; }
            set { line = value; }
        }
    }

    /// <summary>
    /// Each &lt;include name&gt; is one file, taken from the build file's folder when relative;
    /// patterns are not expanded.
    /// </summary>
    public class FileSet : Element
    {
        private readonly List<string> fileNames = new List<string>();

        public List<string> FileNames
        {
            get { return fileNames; }
        }

        protected override void InitializeElement(XmlNode elementNode)
        {
            foreach (XmlElement include in elementNode.SelectNodes("include"))
            {
                fileNames.Add(Project.GetFullPath(Project.ExpandProperties(include.GetAttribute("name"))));
            }
        }
    }
}
