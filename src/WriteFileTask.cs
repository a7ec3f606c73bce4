using System.IO;
using System.Text;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks {
  /// <summary>
  /// Writes the message to a file in the named encoding, replacing any existing content.
  /// </summary>
  [TaskName("writeFile")]
  public class WriteFileTask : Task {
    private string _fileName;
    [TaskAttribute("file")]
    public string FileName
    {
      get { return _fileName; }
      set { _fileName = value; }
    }

    private string _message;
    [TaskAttribute("message")]
    public string Message
    {
      get { return _message; }
      set { _message = value; }
    }

    private string _fileEncoding;
    [TaskAttribute("encoding")]
    public string FileEncoding
    {
      get { return _fileEncoding; }
      set { _fileEncoding = value; }
    }

    protected override void ExecuteTask()
    {
      // The encoding is looked up by its name, such as "utf-8"; an unknown name throws before the
      // file is opened. With no name the file is UTF-8 without a byte order mark.
      var encoding = FileEncoding == null ? new UTF8Encoding(false) : Encoding.GetEncoding(FileEncoding);

      // The append flag false truncates an existing file.
      using (var sw = new StreamWriter(FileName, false, encoding))
      {
        sw.Write(Message);
      }
    }
  }
}
