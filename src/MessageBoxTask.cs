using System.Windows.Forms;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks
{
    /// <summary>
    /// Shows a blocking dialog, so the build waits until someone closes it.
    /// </summary>
    [TaskName("messageBox")]
    public class MessageBoxTask : Task
    {
        private string s;

        private string t;

        [TaskAttribute("caption", Required = true)]
        public string Caption
        {
            get { return s; }
            set { s = value; }
        }

        [TaskAttribute("message", Required = true)]
        public string Message
        {
            get { return t; }
            set { t = value; }
        }

        protected override void ExecuteTask()
        {
            MessageBox.Show(Message, Caption);
        }
    }
}
