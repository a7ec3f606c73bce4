// Stand-in for NAnt's attributes (not NAnt itself): they name a task, its XML attributes and its
// child elements. Validators are declared only; the stand-in host does not enforce them.
using System;

namespace NAnt.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TaskNameAttribute : Attribute
    {
        private readonly string name;

        public TaskNameAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class TaskAttributeAttribute : Attribute
    {
        private readonly string name;
        private bool required;

        public TaskAttributeAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public bool Required
        {
            get { return required; }
            set { required = value; }
        }
    }

    /// <summary>
    /// Each child element of this name becomes an ElementType added to the property's list.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BuildElementArrayAttribute : Attribute
    {
        private readonly string name;
        private Type elementType;
        private bool required;

        public BuildElementArrayAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public Type ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        public bool Required
        {
            get { return required; }
            set { required = value; }
        }
    }

    /// <summary>
    /// The child element of this name becomes the property's value, of the property's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BuildElementAttribute : Attribute
    {
        private readonly string name;

        public BuildElementAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class StringValidatorAttribute : Attribute
    {
        private bool allowEmpty = true;
        private string expression;

        public bool AllowEmpty
        {
            get { return allowEmpty; }
            set { allowEmpty = value; }
        }

        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class Int32ValidatorAttribute : Attribute
    {
        private int minValue = int.MinValue;
        private int maxValue = int.MaxValue;

        public int MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }

        public int MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BooleanValidatorAttribute : Attribute
    {
    }
}
