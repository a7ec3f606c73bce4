/*
 * Joins the values of nested item elements into one delimited string and stores it in the named
 * property. Each item's value comes from its value attribute or, when that is empty, from the
 * element's inner XML. ExecuteTask appends every value with a delimiter after it and then trims
 * the final delimiter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using NAnt.Core;
using NAnt.Core.Attributes;
using Environment = System.Environment;

namespace CustomNantTasks
{
    [TaskName("itemGroup")]
    public class ItemGroupTask : Task
    {
        private List<ItemElement> items;
        private string del;
        private string name;

        public ItemGroupTask()
        {
            this.Items = new List<ItemElement>();
            // ';' is the separator when no delim attribute is given.
            this.Delimiter = ";";
        }

        [BuildElementArray("item", ElementType = typeof(ItemElement))]
        public List<ItemElement> Items
        {
            get { return items; }
            set { items = value; }
        }

        [TaskAttribute("delim", Required = false)]
        [StringValidator(AllowEmpty = false)]
        public string Delimiter
        {
            get { return del; }
            set { del = value; }
        }

        [TaskAttribute("name", Required = true)]
        [StringValidator(AllowEmpty = false)]
        public string ItemName
        {
            get { return name; }
            set { name = value; }
        }

        protected override void ExecuteTask()
        {
            StringBuilder sb = new StringBuilder();
            var delimiter = Delimiter ?? string.Empty;
            foreach (ItemElement item in this.Items)
            {
                sb.Append(item.Value).Append(delimiter);
            }
            // Removing one delimiter's length undoes the trailing separator. Example: items a and
            // b with ';' give 'a;b;' and then 'a;b'. With no items the builder stays empty and the
            // property becomes an empty string.
            if (sb.Length > 0) sb.Remove(sb.Length - delimiter.Length, delimiter.Length);

            Properties[ItemName] = sb.ToString();
        }

        public class ItemElement : Element
        {
            private string value;

            protected override void InitializeElement(XmlNode elementNode)
            {
                // Inner XML is taken raw, so markup or escaped entities inside the element stay as
                // written.
                if (string.IsNullOrEmpty(Value)) Value = elementNode.InnerXml;
            }

            [TaskAttribute("value", Required = false)]
            [StringValidator(AllowEmpty = false)]
            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }
        }
    }
}
