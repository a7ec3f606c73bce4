/*
 * Builds a multi-line string from nested line elements and stores it in a property, optionally
 * after the property's current value. Each line, including the last, is followed by the platform
 * newline.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NAnt.Core;
using NAnt.Core.Attributes;
using Environment = System.Environment;

namespace CustomNantTasks
{
    [TaskName("multiLine")]
    public class MultiLineTask : Task
    {
        List<LineElement> lines = new List<LineElement>();
        private string property;
        private bool append;

        [BuildElementArray("line", ElementType = typeof(LineElement), Required = true)]
        public List<LineElement> Lines
        {
            get { return lines; }
            set { lines = value; }
        }

        [StringValidator(AllowEmpty = false)]
        [TaskAttribute("property", Required = true)]
        public string Property
        {
            get { return property; }
            set { property = value; }
        }

        [BooleanValidator]
        [TaskAttribute("append", Required = false)]
        public bool Append
        {
            get { return append; }
            set { append = value; }
        }

        protected override void ExecuteTask()
        {
            StringBuilder sb = new StringBuilder();
            // Append has an effect only when the property already exists; the old value is then
            // followed by a newline before the new lines.
            if (Properties.Contains(property) && append)
            {
                sb.Append(Properties[property]).Append(Environment.NewLine);
            }
            foreach (LineElement line in lines)
            {
                sb.Append(line.Value).Append(Environment.NewLine);
            }

            Properties[property] = sb.ToString();
        }

        public class LineElement : Element
        {
            private string value;

            protected override void InitializeElement(System.Xml.XmlNode elementNode)
            {
                // When no value has been set, the element's raw inner XML becomes the line.
                if (string.IsNullOrEmpty(value)) value = elementNode.InnerXml;
            }

            [TaskAttribute("value", Required = false)]
            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }
        }

    }
}
