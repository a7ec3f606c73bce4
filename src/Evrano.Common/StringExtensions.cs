using System.IO;

namespace Evrano.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Creates the folder when it is missing. An empty path is the current folder, so there is
        /// nothing to create.
        /// </summary>
        public static void CreateDirectoryIfNotExists(this string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
