/*
 * Sets a build property to "true" or "false" according to whether IISHelper reports the .NET
 * version majorVersion.minorVersion as installed.
 */
using NAnt.Core;
using NAnt.Core.Attributes;
using Evrano.Common.Helpers.IIS;

namespace CustomNantTasks {
  [TaskName("NET.IsInstalled")]
  public class NETIsInstalledTask : Task {
    private string _property;
    [TaskAttribute("property", Required = true)]
    [StringValidator(AllowEmpty = false)]
    public string Property {
      get { return _property; }
      set { _property = value; }
    }

    private int _majorVersion;
    [TaskAttribute("majorVersion", Required = true)]
    public int MajorVersion {
      get { return _majorVersion; }
      set { _majorVersion = value; }
    }

    private int _minorVersion;
    [TaskAttribute("minorVersion", Required = true)]
    public int MinorVersion {
      get { return _minorVersion; }
      set { _minorVersion = value; }
    }

    protected override void ExecuteTask() {
      // The two parts form a two-part System.Version, so 4 and 0 give 4.0; a negative part makes
      // the constructor throw.
      var isInstalled = IISHelper.IsNetInstalled(string.Empty, new System.Version(MajorVersion, MinorVersion));
      // bool.ToString gives "True" or "False", and lowering gives "true" or "false".
      Properties[Property] = isInstalled.ToString().ToLower();
    }
  }
}
