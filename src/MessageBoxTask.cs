/*
 * Shows a Windows Forms message box with the given caption and message; MessageBox.Show blocks
 * until it is dismissed, so the build pauses there.
 */
using System.Windows.Forms;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks
{
    [TaskName("messageBox")]
    public class MessageBoxTask : Task
    {
        private string caption;

        private string message;

        [TaskAttribute("caption", Required = true)]
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        [TaskAttribute("message", Required = true)]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        protected override void ExecuteTask()
        {
            MessageBox.Show(Message, Caption);
        }
    }
}
