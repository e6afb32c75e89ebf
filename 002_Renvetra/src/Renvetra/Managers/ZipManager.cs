/*
 * Unpacks a zip archive into the folder that holds it, and packs a folder tree into an archive,
 * using SharpZipLib. ExtractIt writes each entry below that folder, reports progress as entries
 * handled over total entries, and then deletes the archive. ArchieveIt recursively adds every file
 * under a source folder. Both record the outcome in HasError and HasComplete, and onSuccess fires
 * whenever the zip object was opened, even if an exception happened later, so callers must check
 * HasError.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Events;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace Renvetra.Managers
{
    /// <summary>
    /// Class for unzip Archive into specific directory format.
    /// </summary>
    public class ZipManager
    {
        /// <summary>
        /// Set by either operation and never cleared, so one instance reports the combined outcome
        /// of all its calls.
        /// </summary>
        public bool HasError = false;
        public bool HasComplete = false;

        private string _pathArchive;
        private string _rootPathArchive;
        private string _sourcePath;

        public ZipManager(string pathArchive)
        {
            _pathArchive = pathArchive;
            // Extraction target: entries are written relative to the archive's own directory.
            _rootPathArchive = Path.GetDirectoryName(_pathArchive);
        }

        public void ExtractIt(UnityAction<float, string> onProgress = null, UnityAction onSuccess = null)
        {
            if (!File.Exists(_pathArchive))
            {
                Debug.LogWarning("Zip File Not Found : " + _pathArchive);
                HasError = true;
            }

            ZipFile zipFile = null;
            try
            {
                FileStream fs = File.OpenRead(_pathArchive);
                zipFile = new ZipFile(fs);
                // The count includes directory and skipped entries, and each of these also
                // advances counter, so progress reaches 1 at the last entry. For example, with 8
                // entries progress after the third is 3/8 = 0.375.
                long size = zipFile.Count;

                int counter = 0;
                float progress = 0;

                if (onProgress != null)
                    onProgress.Invoke(progress, "Extract Game Data...");

                foreach (ZipEntry zipEntry in zipFile)
                {
                    string entryName = zipEntry.Name;

                    if (zipEntry.IsDirectory)
                    {
                        counter++;

                        progress = (float)counter / size;

                        if (onProgress != null)
                            onProgress.Invoke(progress, "Extract Game Data...");

                        continue;
                    }

                    byte[] buffer = new byte[4096];     // 4K is optimum
                    Stream zipStream = zipFile.GetInputStream(zipEntry);

                    // File Path And Directory
                    string fullZipToPath = Path.Combine(_rootPathArchive, entryName);

                    // Entries whose name resolves outside the target folder, such as "../x.txt",
                    // are skipped with a warning and not written.
                    if (!IsInsideRoot(fullZipToPath))
                    {
                        Debug.LogWarning("Zip Entry Outside Target Folder : " + entryName);

                        counter++;

                        progress = (float)counter / size;

                        if (onProgress != null)
                            onProgress.Invoke(progress, "Extract Game Data...");

                        continue;
                    }

                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    
                    // Creates any missing parent folders before the file is written.
                    if (directoryName.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    // Create FileStream to target directory
                    using (FileStream fsWrite = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, fsWrite, buffer);
                    }

                    counter++;

                    progress = (float)counter / size;

                    if (onProgress != null)
                        onProgress.Invoke(progress, "Extract Game Data...");
                }

            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
                HasError = true;
            }
            finally
            {
                if (zipFile != null)
                {
                    // IsStreamOwner makes Close also close the FileStream opened above.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();

                    // Delete archieve
                    File.Delete(_pathArchive);

                    HasComplete = true;

                    if (onSuccess != null)
                        onSuccess.Invoke();
                }
            }
        }

        /// <summary>
        /// Overwrites any file at the archive path. _sourcePath is stored so CompressFolder can
        /// strip it from entry names.
        /// </summary>
        public void ArchieveIt(string sourcePath, UnityAction onSuccess = null)
        {
            if (!Directory.Exists(sourcePath))
            {
                Debug.LogWarning("Zip File Not Found : " + sourcePath);
                HasError = true;
            }

            _sourcePath = sourcePath;

            // Set Stream And Compressor Level
            ZipOutputStream zipStream = null;

            try
            {
                FileStream fsOut = File.Create(_pathArchive);
                zipStream = new ZipOutputStream(fsOut);
                // SharpZipLib levels run from 0 to 9, and 3 favours speed over size.
                zipStream.SetLevel(3);

                // Extra Chars
                int extraChars = _pathArchive.EndsWith("\\") ? 0 : 1;

                int folderOffset = _pathArchive.Length + extraChars;

                CompressFolder(sourcePath, zipStream, folderOffset - 1);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.Message);
                HasError = true;
            }
            finally
            {
                if (zipStream != null)
                {
                    zipStream.IsStreamOwner = true;
                    zipStream.Close();

                    HasComplete = true;

                    if (onSuccess != null)
                        onSuccess.Invoke();
                }
            }

        }

        private bool IsInsideRoot(string path)
        {
            // An empty directory name, from a bare file name, falls back to the current directory.
            // The trailing separator keeps "/data/Game" from matching "/data/GameX/file", and the
            // ordinal comparison is case-sensitive.
            string root = Path.GetFullPath(string.IsNullOrEmpty(_rootPathArchive) ? "." : _rootPathArchive);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Writes a folder's files before visiting its subfolders, depth first.
        /// </summary>
        private void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {
            string[] files = Directory.GetFiles(path);

            foreach (string filename in files)
            {

                FileInfo fileInfo = new FileInfo(filename);

                // For example, source "/save" and file "/save/a/b.txt" give "/a/b.txt", which
                // CleanName turns into the relative name "a/b.txt".
                string entryName = filename.Replace(_sourcePath, string.Empty);
                entryName = ZipEntry.CleanName(entryName);

                ZipEntry entry = new ZipEntry(entryName);

                // Keeps the file's modification time and size in the entry header.
                entry.DateTime = fileInfo.LastWriteTime;
                entry.Size = fileInfo.Length;

                zipStream.PutNextEntry(entry);

                byte[] buffer = new byte[4096];     // 4K is optimum

                using (FileStream fsRead = File.OpenRead(filename))
                {
                    StreamUtils.Copy(fsRead, zipStream, buffer);
                }

                zipStream.CloseEntry();

            }

            string[] folders = Directory.GetDirectories(path);

            foreach (string folder in folders)
            {
                CompressFolder(folder, zipStream, folderOffset);
            }
        }
    }
}
