/*
 * Builds an SVN URL from a base URL, a project name, a branch segment and a local path whose
 * backslashes become slashes. The branch segment comes from either a custom branch or the
 * repository branch key. For example, base "B/", project "app", key "branch", version "2.1" and
 * path "src\lib" give "B/app/branches/2.1_patches/src/lib". The base is concatenated directly, so
 * it needs its own trailing separator.
 */
using System;

namespace CustomNantTasks {
  public static class SvnPathHelper {
    public static string BuildUrl(string baseSvnUrl, string reposBranchKey, string projectName, string version, string localPath, string customBranchKey = null) {
      var urlPath = FileSysSlashToUrlSlash(localPath);
      // A null or empty path is left as is and formats as empty, so the URL then ends in "/".
      if (!string.IsNullOrEmpty(urlPath)) urlPath = urlPath.Trim();
      return string.Format("{0}{1}/{2}/{3}", baseSvnUrl, projectName, BuildBranchName(version, reposBranchKey, customBranchKey), urlPath);
    }

    private static string UrlSlashToFileSysSlash(string urlPath) {
      return urlPath.Replace('/', '\\');
    }

    private static string FileSysSlashToUrlSlash(string fileSysPath) {
      if (string.IsNullOrEmpty(fileSysPath))
        return fileSysPath;

      return fileSysPath.Replace('\\', '/');
    }

    private static string BuildBranchName(string version, string reposBranchKey, string customBranchName) {

      // A custom branch takes priority over the key and needs no version.
      if (!string.IsNullOrEmpty(customBranchName)) {
        return "branches/" + customBranchName;
      }

      // Keys are matched case-sensitively; a null or unknown key reaches the default case and
      // throws.
      switch (reposBranchKey) {
        case "trunk":
          return "trunk";
        case "branch":
          if (string.IsNullOrEmpty(version))
            throw new ArgumentException($"When mode 'branch' specified, version cannot be empty. ");
          return "branches/" + version + "_patches";
        case "releaseBranch":
          if (string.IsNullOrEmpty(version))
            throw new ArgumentException($"When mode 'releaseBranch' specified, version cannot be empty. ");
          return "branches/" + version + "_release";
        case "tag":
        // "tag" and "lastTag" yield the same path, tags/ followed by the version.
        case "lastTag":
          if (string.IsNullOrEmpty(version))
            throw new ArgumentException($"When mode 'tag' or 'lastTag' specified, version cannot be empty. ");
          return "tags/" + version;
        default:
          throw new ArgumentException($"ReposBranchKey '{reposBranchKey}' is invalid");
      }
    }
  }
}
