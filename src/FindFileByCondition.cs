/*
 * Picks one file from a directory by a search mode and writes its full path into a named build
 * property. The validator admits only the mode 'lastModified', which chooses the matching file
 * with the newest last-write time.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using NAnt.Core;
using NAnt.Core.Attributes;

namespace CustomNantTasks
{
    [TaskName("findFileByCondition")]
    public class FindFileByCondition : Task
    {
        private string baseDirectory;

        private string fileSearchMode;

        private string fileMask;

        private string resultProperty;

        [TaskAttribute("baseDir", Required = true)]
        public string BaseDirectory
        {
            get { return baseDirectory; }
            set { baseDirectory = value; }
        }

        [TaskAttribute("mode", Required = true)]
        [StringValidator(AllowEmpty = false, Expression = "lastModified")]
        public string FileSearchMode
        {
            get { return fileSearchMode; }
            set { fileSearchMode = value; }
        }

        [TaskAttribute("mask", Required = false)]
        public string FileMask
        {
            get { return fileMask; }
            set { fileMask = value; }
        }

        [TaskAttribute("resultProperty", Required = true)]
        public string ResultProperty
        {
            get { return resultProperty; }
            set { resultProperty = value; }
        }

        protected override void ExecuteTask()
        {
            if (!Directory.Exists(BaseDirectory))
            {
                throw new ArgumentException("Directory " + BaseDirectory + " not found.");
            }

            // The default is written back into FileMask itself, so the task's mask reads '*.*'
            // afterwards.
            if (string.IsNullOrEmpty(FileMask))
            {
                FileMask = "*.*";
            }

            // This overload searches only the top directory, not subdirectories.
            var files = Directory.GetFiles(BaseDirectory, FileMask);

            var foundedFile = string.Empty;
            if (FileSearchMode == "lastModified")
            {
                // Every path is ordered by last-write time, newest first. When no file matches,
                // FirstOrDefault yields null, and that null is what gets logged and stored.
                foundedFile = files.OrderByDescending(file=> new FileInfo(file).LastWriteTime).Select(file=> new FileInfo(file).FullName).FirstOrDefault();
            }

            Log(Level.Info, "Found file: " + foundedFile);
            Properties[ResultProperty] = foundedFile;
        }
    }
}
