/*
 * Tests sendMail against an SMTP server process started for each test. The constructor tries to
 * connect to port 25 until the server accepts, up to 100 tries 100 ms apart. Received kills the
 * server and reads everything it printed, so a test can call it only once, after the build.
 * Dispose kills the server only if it is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace CustomNantTasks.Tests
{
    /// <summary>
    /// sendMail through Debian's aiosmtpd on 127.0.0.1:25, started for each test; it prints every
    /// message it receives.
    /// </summary>
    public class SendMailTaskTests : IDisposable
    {
        /// <summary>
        /// TestBuild replaces $dir with the build's own folder, so the attachment has to be written
        /// there.
        /// </summary>
        private const string Mail = "<sendMail from=\"build@localhost\" tolist=\"a@localhost, b@localhost\" mailhost=\"localhost\" " +
                                    "subject=\"Build done\" message=\"All green\" userName=\"u\" password=\"p\">" +
                                    "<attachments><include name=\"$dir/report.txt\"/></attachments></sendMail>";

        private readonly Process server;

        public SendMailTaskTests()
        {
            // -u unbuffers Python's output, so the printed messages are in the pipe before the
            // process is killed.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:25") {UseShellExecute = false, RedirectStandardOutput = true});
            // Waits about 10 seconds at most; if the port never opens, the loop ends quietly and
            // the test fails later.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", 25).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private string Received()
        {
            server.Kill();
            server.WaitForExit();
            // Output is read only after exit, since the server never ends by itself.
            return server.StandardOutput.ReadToEnd();
        }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill();
            server.Dispose();
        }

        [Fact]
        public void SendMailSendsTheMessageWithItsAttachment()
        {
            var build = new TestBuild(Mail);
            File.WriteAllText(Path.Combine(build.Dir, "report.txt"), "report");
            build.Run();
            var received = Received();
            Assert.Contains("From: build@localhost", received);
            Assert.Contains("To: a@localhost, b@localhost", received);
            Assert.Contains("Subject: Build done", received);
            Assert.Contains("\nAll green", received);
            Assert.Contains("filename=report.txt", received);
            // The attachment's file is closed: no other handle shares it.
            File.Open(Path.Combine(build.Dir, "report.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void AMissingAttachmentFailsAndSendsNothing()
        {
            // No report.txt was written, so the attachment is missing.
            Assert.Throws<FileNotFoundException>(() => TestBuild.Run(Mail));
            // The server prints this marker for each message it receives, so its absence shows
            // nothing was sent.
            Assert.DoesNotContain("MESSAGE FOLLOWS", Received());
        }
    }
}
