namespace BRASATEC.Extensions.File.Core
{
    using System;
    using System.IO;

    public static class PathHelpers
    {
        /// <summary>
        /// The path as written relative to the folder of the reference file ("data\study.csv"), so
        /// that a project and its files can move together. A path on another drive stays absolute.
        /// </summary>
        public static string ToRelativePath(string referenceFile, string path)
        {
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
            {
                return path;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(referenceFile));
            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folder += Path.DirectorySeparatorChar;
            }
            Uri folderUri = new Uri(folder);
            Uri pathUri = new Uri(Path.GetFullPath(path));
            if (folderUri.Scheme != pathUri.Scheme)
            {
                return path;
            }
            string relative = Uri.UnescapeDataString(folderUri.MakeRelativeUri(pathUri).ToString());
            return Path.IsPathRooted(relative) ? path : relative.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// A path relative to the folder of the reference file made absolute; an absolute path is
        /// returned as it is.
        /// </summary>
        public static string ToAbsolutePath(string referenceFile, string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
            {
                return path;
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(referenceFile));
            return Path.GetFullPath(Path.Combine(folder, path));
        }
    }
}
