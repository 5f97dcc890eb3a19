namespace BRASATEC.Files.Archive
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.IO.Compression;
    using System.Text;

    /// <summary>
    /// A zip archive of named files. The files are held in a working folder while the archive is
    /// open: opening unpacks them there, adding writes them there, and Save packs the folder into
    /// the archive file. Disposing removes the working folder.
    /// </summary>
    public sealed class BRASATECArchive : IDisposable
    {
        /// <summary>
        /// Asked before an existing file is overwritten on extraction; true overwrites.
        /// </summary>
        public delegate bool UserPrompt(string fileName);

        private readonly string _archiveFile;
        private readonly string _workingFolder;

        private BRASATECArchive(string archiveFile)
        {
            _archiveFile = archiveFile;
            _workingFolder = Path.Combine(Path.GetTempPath(), "BRASATECArchive_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_workingFolder);
        }

        /// <summary>
        /// A new, empty archive; the file is written on Save.
        /// </summary>
        public static BRASATECArchive Create(string archiveFile)
        {
            return new BRASATECArchive(archiveFile);
        }

        public static BRASATECArchive Open(string archiveFile)
        {
            var archive = new BRASATECArchive(archiveFile);
            try
            {
                ZipFile.ExtractToDirectory(archiveFile, archive._workingFolder);
            }
            catch
            {
                archive.Dispose();
                throw;
            }
            return archive;
        }

        /// <summary>
        /// The text of one file of an archive, read without unpacking the others.
        /// </summary>
        public static string ExtractFileContents(string archiveFile, string fileName)
        {
            using (ZipArchive zip = ZipFile.OpenRead(archiveFile))
            {
                ZipArchiveEntry entry = zip.GetEntry(fileName);
                if (entry == null)
                {
                    throw new FileNotFoundException(string.Format("The archive '{0}' holds no file '{1}'.", archiveFile, fileName));
                }
                using (var reader = new StreamReader(entry.Open(), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Adds (or replaces) a file holding the given text.
        /// </summary>
        public void AddFile(string fileName, string contents, Encoding encoding)
        {
            File.WriteAllText(GetWorkingPath(fileName), contents ?? string.Empty, encoding);
        }

        /// <summary>
        /// Adds (or replaces) a copy of a file on disk under the given name.
        /// </summary>
        public void AddFile(string sourceFile, string fileName)
        {
            File.Copy(sourceFile, GetWorkingPath(fileName), true);
        }

        /// <summary>
        /// The text of a file of the archive.
        /// </summary>
        public string ExtractFile(string fileName)
        {
            string path = GetWorkingPath(fileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("The archive '{0}' holds no file '{1}'.", _archiveFile, fileName));
            }
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Copies a file of the archive to the destination. An existing destination is
        /// overwritten when no prompt is given or the prompt agrees; otherwise it is left alone
        /// and false is returned.
        /// </summary>
        public bool ExtractFile(string fileName, string destinationFile, UserPrompt prompt)
        {
            string path = GetWorkingPath(fileName);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("The archive '{0}' holds no file '{1}'.", _archiveFile, fileName));
            }
            if (File.Exists(destinationFile) && prompt != null && !prompt(destinationFile))
            {
                return false;
            }
            File.Copy(path, destinationFile, true);
            return true;
        }

        /// <summary>
        /// The names of the files the archive holds.
        /// </summary>
        public IEnumerable<string> FileList => Directory.GetFiles(_workingFolder).Select(Path.GetFileName).ToList();

        /// <summary>
        /// Where the file of the archive lies while the archive is open.
        /// </summary>
        public string GetWorkingPath(string fileName)
        {
            return Path.Combine(_workingFolder, fileName);
        }

        /// <summary>
        /// Writes the archive file with every file added or read so far.
        /// </summary>
        public void Save()
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(_archiveFile));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            if (File.Exists(_archiveFile))
            {
                File.Delete(_archiveFile);
            }
            ZipFile.CreateFromDirectory(_workingFolder, _archiveFile);
        }

        public void Dispose()
        {
            try
            {
                if (Directory.Exists(_workingFolder))
                {
                    Directory.Delete(_workingFolder, true);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
