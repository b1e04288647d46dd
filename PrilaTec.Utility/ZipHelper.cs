/*
 * Merges two zip files by copying every entry of each into a new archive at temp, each under its
 * own name prefix. The finished archive is then moved into place as the target.
 */
using System.IO;
using System.IO.Compression;

namespace PrilaTec.Utility
{
    public class ZipHelper
    {
        /// <summary>
        /// Builds at temp one zip holding zipA's entries under folderA and zipB's under folderB,
        /// then moves it to target.
        /// </summary>
        public static void CombineZip(string target, string temp, bool overwrite, string zipA, string zipB, string folderA, string folderB)
        {
            // A temp file left from an earlier run is removed so File.Create starts from an empty
            // archive.
            if (File.Exists(temp)) File.Delete(temp);
            using (ZipArchive output = new ZipArchive(File.Create(temp), ZipArchiveMode.Create))
            {
                CopyEntries(output, zipA, folderA);
                CopyEntries(output, zipB, folderB);
            }
            if (File.Exists(target))
            {
                // Checked only after the merge, so with overwrite false the finished temp archive
                // stays on disk.
                if (!overwrite) throw new IOException(target + " exists");
                File.Delete(target);
            }
            File.Move(temp, target);
        }

        private static void CopyEntries(ZipArchive output, string zip, string folder)
        {
            using (ZipArchive input = new ZipArchive(File.OpenRead(zip), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in input.Entries)
                {
                    // The prefix is joined as plain text, so it needs its own trailing separator;
                    // an empty prefix keeps the original names.
                    ZipArchiveEntry copy = output.CreateEntry(folder + entry.FullName);
                    using (Stream from = entry.Open())
                    using (Stream to = copy.Open())
                    {
                        from.CopyTo(to);
                    }
                }
            }
        }
    }
}
