// Stand-in for NAnt's console runner (not NAnt itself):
//   NAnt.exe -buildfile:FILE [-D:name=value ...] [target ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace NAnt.Core
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var buildFile = "default.build";
            var definitions = new Dictionary<string, string>();
            var targets = new List<string>();
            foreach (var arg in args)
            {
                if (arg.StartsWith("-buildfile:"))
                {
                    buildFile = arg.Substring("-buildfile:".Length);
                }
                else if (arg.StartsWith("-D:"))
                {
                    var definition = arg.Substring(3).Split(new[] {'='}, 2);
                    definitions[definition[0]] = definition[1];
                }
                else
                {
                    targets.Add(arg);
                }
            }

            try
            {
                var document = new XmlDocument();
                document.Load(buildFile);
                var project = new Project(document, Path.GetDirectoryName(Path.GetFullPath(buildFile)));
                foreach (var definition in definitions)
                {
                    // Unlike NAnt, where properties given with -D are read-only, these are plain
                    // entries that a later property task can overwrite.
                    project.Properties[definition.Key] = definition.Value;
                }
                project.Run(targets);
            }
            catch (Exception e)
            {
                Console.WriteLine();
                Console.WriteLine("BUILD FAILED");
                Console.WriteLine(e.Message);
                return 1;
            }
            Console.WriteLine();
            Console.WriteLine("BUILD SUCCEEDED");
            return 0;
        }
    }
}
