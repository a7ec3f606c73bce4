/*
 * Writes chosen build properties into a NAnt project XML file that another build can include to
 * recreate their current values. ExecuteTask keeps only listed names that are currently defined
 * and emits one property element for each. It then writes the file after making sure its directory
 * exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using NAnt.Core;
using NAnt.Core.Attributes;
using Evrano.Common.Extensions;

namespace CustomNantTasks {
  [TaskName("extractPropertiesForInclude")]
  public class SavePropertiesForIncludeTask : Task {

    public SavePropertiesForIncludeTask() {
      PropertyList = new List<PropertyElement>();
    }

    private string _fullFilePath;

    [TaskAttribute("path")]
    public string FullFilePath
    {
      get { return _fullFilePath; }
      set { _fullFilePath = value; }
    }

    private List<PropertyElement> _propertyList;

    [BuildElementArray("item", ElementType = typeof(PropertyElement))]
    public List<PropertyElement> PropertyList
    {
      get { return _propertyList; }
      set { _propertyList = value; }
    }

    protected override void ExecuteTask() {
      var buffer = new StringBuilder("<project>\n");

      // Undefined names are silently left out, list order is kept and a name listed twice is
      // written twice.
      foreach (PropertyElement property in PropertyList.Where(property => Properties.Contains(property.PropertyName))) {
        // SecurityElement.Escape turns &, <, >, quotes and apostrophes into entities, keeping the
        // value attribute well-formed; the name is written unescaped.
        buffer.AppendFormat("  <property name=\"{0}\" value=\"{1}\"/>\n", property.PropertyName, SecurityElement.Escape(Properties[property.PropertyName]));
      }

      buffer.Append("</project>");

      var fileDir = Path.GetDirectoryName(FullFilePath);
      fileDir.CreateDirectoryIfNotExists();
      // Replaces any existing file at the path.
      File.WriteAllText(FullFilePath, buffer.ToString());
    }

    public class PropertyElement : Element {

      private string _propertyName;
      [TaskAttribute("name", Required = true)]
      public string PropertyName
      {
        get { return _propertyName; }
        set { _propertyName = value; }
      }
    }
  }
}
