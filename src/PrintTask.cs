/*
 * Logs a message at Info level, followed by one tab-indented line for each item element, showing
 * the item's label (or its property name when it has no label) and the current value of that build
 * property.
 */
using System.Collections.Generic;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks {
  [TaskName("print")]
  public class PrintTask : Task {
    /// <summary>
    /// Initialised so that Items is empty, not null, when no item elements are given.
    /// </summary>
    private List<PropertyElement> properties = new List<PropertyElement>();

    [BuildElementArray("item", ElementType = typeof(PropertyElement))]
    public List<PropertyElement> Items {
      get { return properties; }
      set { properties = value; }
    }

    private string message;

    [TaskAttribute("message")]
    public string Message {
      get { return message; }
      set { message = value; }
    }

    protected override void ExecuteTask() {
      Log(Level.Info, message);
      foreach (var property in properties) {
        // A property that is not defined prints "<undefined>" instead of failing. For example,
        // item name "ver" with no label and no such property logs "\tver: <undefined>".
        Log(Level.Info, "\t{0}: {1}", string.IsNullOrEmpty(property.PropertyLabel) ? property.PropertyName : property.PropertyLabel, Properties.Contains(property.PropertyName) ? Properties[property.PropertyName] : "<undefined>");
      }
    }

    /// <summary>
    /// One item to print: a required property name and an optional display label.
    /// </summary>
    public class PropertyElement : Element {
      private string propertyLabel;

      [TaskAttribute("label", Required = false)]
      public string PropertyLabel {
        get { return propertyLabel; }
        set { propertyLabel = value; }
      }

      private string propertyName;

      [TaskAttribute("name", Required = true)]
      [StringValidator(AllowEmpty = false)]
      public string PropertyName {
        get { return propertyName; }
        set { propertyName = value; }
      }
    }
  }
}
