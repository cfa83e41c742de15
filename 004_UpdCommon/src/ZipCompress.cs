/*
 * Packs a folder tree into a zip package and unpacks one back, with System.IO.Packaging parts as
 * entries. PackageFolder maps each file's path below the root to a part URI and ExtractPart maps
 * it back, so a round trip keeps the layout. Failures during the copying work are caught and
 * reported as false, and a part is written only if IsInsideDirectory finds its path under the
 * target folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

namespace UpdCommon
{
    /// <summary>
    /// 压缩和解压缩方法类
    /// </summary>
    public class ZipCompress
    {
        /// <summary>
        /// 压缩指定文件夹
        /// </summary>
        /// <param name="folderName">欲压缩的文件夹路径</param>
        /// <param name="compressedFileName">欲压缩成的文件路径（.zip）</param>
        /// <param name="overrideExisting">欲压缩成的文件存在情况下是否覆盖</param>
        /// <returns></returns>
        public static bool PackageFolder(string folderName, string compressedFileName, bool overrideExisting)
        {
            // Dropping a trailing backslash lets the Replace below match: the directory of a
            // top-level file is C:\a, which a root written as C:\a\ would not match, leaving the
            // full path in its part name.
            if (folderName.EndsWith(@"\"))
                folderName = folderName.Remove(folderName.Length - 1);
            bool returnValue = false;

            if (!Directory.Exists(folderName))
                return returnValue;

            // Without overwrite an existing archive is kept and false is returned before anything
            // is touched.
            if (!overrideExisting && File.Exists(compressedFileName))
                return returnValue;

            try
            {
                // With overwrite on, the old archive is deleted first; an exception here returns
                // false like the other failures.
                if (overrideExisting)
                {
                    File.Delete(compressedFileName);
                }

                // FileMode.Create starts a fresh package; an empty folder yields an archive with
                // no parts and still returns true.
                using (Package zip = Package.Open(compressedFileName, FileMode.Create))
                {
                    IEnumerable<string> files = Directory.EnumerateFiles(folderName, "*", SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        // For the root C:\a and the file C:\a\b\c.txt this gives "\b/c.txt".
                        // CreatePartUri then normalises it to "/b/c.txt". "%" and "#" are escaped, so a
                        // name holding them stays whole and UncompressFile gives it back unchanged.
                        string partUriPath = (Path.GetDirectoryName(file).Replace(folderName, string.Empty) + @"/" + Path.GetFileName(file)).Replace("%", "%25").Replace("#", "%23");
                        Uri uriPartPath = PackUriHelper.CreatePartUri(new Uri(partUriPath, UriKind.Relative));
                        PackagePart part = zip.CreatePart(uriPartPath, "", CompressionOption.Maximum);
                        using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            fileStream.CopyTo(part.GetStream());
                        }

                    }
                }

                returnValue = true;
            }
            catch
            {
            }

            return returnValue;
        }

        /// <summary>
        /// 解压zip文件
        /// </summary>
        /// <param name="folderName">欲解压到的文件夹</param>
        /// <param name="compressedFileName">欲解压的文件名</param>          
        /// <param name="overrideExisting">如果已经存在，是否覆盖</param>        
        /// <returns></returns>
        public static bool UncompressFile(string folderName, string compressedFileName, bool overrideExisting)
        {
            bool returnValue = false;

            try
            {
                if (!File.Exists(compressedFileName))
                {
                    return returnValue;
                }

                if (!Directory.Exists(folderName))
                    Directory.CreateDirectory(folderName);

                using (Package zip = Package.Open(compressedFileName, FileMode.Open, FileAccess.Read))
                {
                    PackagePartCollection parts = zip.GetParts();
                    foreach (PackagePart packagePart in parts)
                    {
                        // Parts are extracted in package order; an exception from one stops the
                        // loop, leaving earlier files written, and the method returns false.
                        ExtractPart(packagePart, folderName, overrideExisting);
                    }

                }

                returnValue = true;
            }
            catch
            {

            }
            return returnValue;
        }

        /// <summary>
        /// 解压zip文件中的任意一个文件
        /// </summary>
        /// <param name="packagePart">压缩包内部文件定义</param>
        /// <param name="targetDirectory">欲解压到的目录路径</param>
        /// <param name="overrideExisting">如果已经存在，是否覆盖</param>
        private static void ExtractPart(PackagePart packagePart, string targetDirectory, bool overrideExisting)
        {
            // Reverses PackageFolder's naming: part "/b/c.txt" with target D:\x becomes
            // D:\x\b\c.txt, and unescaping turns "%25" and "%23" back into "%" and "#".
            string targetFile = targetDirectory + Uri.UnescapeDataString(packagePart.Uri.ToString()).Replace('/', '\\');
            // A part whose unescaped name climbs out of the target, for example through "..", is
            // skipped silently rather than written.
            if (!IsInsideDirectory(targetDirectory, targetFile))
                return;
            if (!Directory.Exists(Path.GetDirectoryName(targetFile)))
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
            // Without overwrite an existing file is kept untouched; with it, FileMode.Create
            // truncates the file and replaces its contents.
            if (!overrideExisting && File.Exists(targetFile))
                return;

            using (FileStream fileStream = new FileStream(targetFile, FileMode.Create))
            {
                packagePart.GetStream().CopyTo(fileStream);
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks, ignoring case, that the path lies under
        /// the base directory.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string path)
        {
            string fullBase = Path.GetFullPath(baseDirectory);
            // The separator is appended so a sibling such as D:\x2\f.txt does not pass as inside
            // base D:\x.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fullBase += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }
    }
}
