/*
 * Runs the configured external program with its arguments joined into one command line, echoes the
 * command and the program's output to the console, and can store that output in a build property.
 * It reuses the program name and arguments of the standard exec task but starts the process itself
 * with redirected streams. A non-zero exit code becomes an exception, raised only after the output
 * has been stored.
 */
using System;
using System.Text;
using NAnt.Core;
using NAnt.Core.Attributes;
using NAnt.Core.Tasks;
using NAnt.Core.Types;

namespace CustomNantTasks
{
    [TaskName("execExt")]
    public class ExecExtTask : ExecTask
    {
        private string outProperty;

        [TaskAttribute("property", Required = false)]
        public string OutProperty
        {
            get { return outProperty; }
            set { outProperty = value; }
        }

        protected override void ExecuteTask()
        {
            Console.WriteLine("[execExt]");
            var sb = new StringBuilder();

            foreach (Argument argument in Arguments)
            {
                // Each value gets a trailing space and no quoting, so a value containing spaces
                // splits into several arguments.
                sb.AppendFormat("{0} ", argument.Value);
            }

            Console.WriteLine(string.Format("   Command: {0} {1}", ProgramFileName, sb));
            var psi = new System.Diagnostics.ProcessStartInfo(ProgramFileName, sb.ToString());
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardError = true;
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                // The child gets no input, and its standard error is read and dropped so that a full
                // pipe cannot block it.
                p.StandardInput.Close();
                p.BeginErrorReadLine();
                // Output is read to its end before WaitForExit, so the child cannot stall on a
                // full output pipe while this thread waits.
                var result = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Console.WriteLine(result);
                // Only standard output is stored. An empty output still sets the property.
                if (OutProperty != null)
                {
                    Properties[OutProperty] = result;
                }
                if (p.ExitCode != 0)
                {
                    throw new InvalidOperationException(string.Format("External program failed: {0} (return code was {1})", ProgramFileName, p.ExitCode));
                }
            }
        }
    }
}
