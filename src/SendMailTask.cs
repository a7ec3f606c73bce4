using System.Net;
using System.Net.Mail;
using NAnt.Core.Attributes;
using NAnt.Core.Tasks;

namespace CustomNantTasks {
  /// <summary>
  /// Extends NAnt's mail task with SMTP login credentials; addresses, subject, body, host and
  /// attachments come from the base task.
  /// </summary>
  [TaskName("sendMail")]
  public class SendMailTask : MailTask {
    private string userName;

    [TaskAttribute("userName", Required = true)]
    public string UserName {
      get { return userName; }
      set { userName = value; }
    }

    private string password;

    [TaskAttribute("password", Required = true)]
    public string Password {
      get { return password; }
      set { password = value; }
    }

    protected override void ExecuteTask() {
      Log(NAnt.Core.Level.Info, "Sending mail message.");
      // The message, its attachments (Mono's message does not dispose them) and the client are
      // disposed, closing the files and the connection, whether or not the send succeeds.
      using (MailMessage msg = new MailMessage(From, ToList))
      using (msg.Attachments) {

        msg.Body = Message;
        msg.Subject = Subject;

        // Each attachment is added by file path; a missing file throws here, before anything is
        // sent.
        foreach (string file in Attachments.FileNames) {
          Log(NAnt.Core.Level.Info, "Adding attachment: " + file);
          msg.Attachments.Add(new Attachment(file));
        }

        using (SmtpClient client = new SmtpClient(Mailhost)) {
          ICredentialsByHost credInfo = new NetworkCredential(userName, password);
          client.Credentials = credInfo;
          // Sends synchronously; any SMTP or authentication error surfaces as a build failure.
          client.Send(msg);
        }
      }

      Log(NAnt.Core.Level.Info, "Send mail message completed.");
    }
  }
}
