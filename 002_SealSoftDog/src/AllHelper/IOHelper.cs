/*
 * Handles file-system chores: deleting a folder tree, copying one tree into another, marking a
 * folder hidden, and transforming a whole file through BytesConfusion. Encrypt and Decrypt share
 * one path. FileToBytes loads the entire file into one array, the BytesConfusion call works on
 * that array, and BytesToFile replaces the target with the array's contents. DirDelete and
 * DirInsert each recurse once per subdirectory, and DirInsert copies a level's files before
 * descending into its folders.
 */
using System;
using System.IO;
using GCHost.Ghostc.Reversible;

namespace Seal.SoftDog.AllHelper
{
    public class IOHelper
    {
        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="folders"></param>
        public static void DirDelete(string folders)
        {
            // A missing folder returns quietly, so neither callers nor the recursion need an
            // existence check first; a path naming a file also returns here, because
            // Directory.Exists is false for files.
            if (!Directory.Exists(folders)) return;

            // The array holds full paths of files and subfolders mixed together, so the loop tells
            // them apart with File.Exists.
            var myFileFolders = Directory.GetFileSystemEntries(folders);

            foreach (var myFileFolder in myFileFolders)
            {
                if (File.Exists(myFileFolder))
                {
                    var fileInfo = new FileInfo(myFileFolder);
                    // Attributes.ToString() lists the set flags by name, e.g. "ReadOnly, Archive",
                    // so finding "ReadOnly" means the flag is on; it is cleared first because
                    // File.Delete refuses read-only files.
                    if (!(fileInfo.Attributes.ToString().IndexOf("ReadOnly") == -1))
                    {
                        fileInfo.Attributes = FileAttributes.Normal;
                    }
                    File.Delete(myFileFolder);
                }
                else
                {
                    // Any entry that is not a file is treated as a folder and emptied recursively
                    // before this level carries on.
                    DirDelete(myFileFolder);
                }
            }
            // A non-recursive Directory.Delete needs an empty folder, which the loop above
            // provides by removing every entry first.
            Directory.Delete(folders);
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="SourceFolder"></param>
        /// <param name="Destfolders"></param>
        public static void DirInsert(string SourceFolder, string Destfolders)
        {
            // The destination root is created on demand, and CreateDirectory also creates any
            // missing parent folders.
            if (!Directory.Exists(Destfolders))
                Directory.CreateDirectory(Destfolders);

            var files = Directory.GetFiles(SourceFolder);

            foreach (var file in files)
            {
                var name = Path.GetFileName(file);
                var dest = Path.Combine(Destfolders, name);
                // File.Copy without the overwrite flag throws IOException if a file with that name
                // already exists in the destination, so copying into a tree that already holds the
                // same files stops partway.
                File.Copy(file, dest);
            }

            var folders = Directory.GetDirectories(SourceFolder);

            foreach (var folder in folders)
            {
                var name = Path.GetFileName(folder);
                var dest = Path.Combine(Destfolders, name);
                // Each subfolder maps to a same-named folder under the destination, e.g. copying
                // "src" into "dst" turns src\sub\a.txt into dst\sub\a.txt, and the recursive call
                // creates dst\sub first.
                DirInsert(folder, dest);
            }
        }

        /// <summary>
        /// 创建隐藏文件夹
        /// </summary>
        /// <param name="path"></param>
        public static void CreateHiddenDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                var di = Directory.CreateDirectory(path);
                // Assigning Hidden replaces the attribute set instead of adding a flag, so
                // attributes set earlier, such as ReadOnly, are dropped.
                di.Attributes = FileAttributes.Hidden;
            }
            else
            {
                // An existing folder gets the same assignment, so calling this twice leaves the
                // same result.
                var directoryInfo = new DirectoryInfo(path);
                directoryInfo.Attributes = FileAttributes.Hidden;
            }
        }


        /// <summary>
        /// 以字节为单位加密源文件，并将加密后的字节写入目标文件
        /// </summary>
        /// <param name="sourcePath">源文件</param>
        /// <param name="destPath">目标文件</param>
        public static void Encrypt(string sourcePath, string destPath)
        {
            // 读取文件
            var sourceBytes = FileToBytes(sourcePath);
            // FileToBytes reports a missing file as null, which becomes an
            // InvalidOperationException naming the path.
            if (sourceBytes == null)
            {
                throw new InvalidOperationException(
                                                            $"文件目录[{sourcePath}]的文件不存在或已删除");
            }

            // The return value is not used; the same array is written out next, so whatever it
            // holds after this call is what reaches destPath.
            BytesConfusion.SourceEncrypt(sourceBytes);

            // 写出文件
            BytesToFile(sourceBytes, destPath);
        }


        /// <summary>
        /// 以字节为单位解密源文件，并将解密后的字节写入目标文件
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        public static void Decrypt(string sourcePath, string destPath)
        {
            // 读取文件
            var sourceBytes = FileToBytes(sourcePath);
            if (sourceBytes == null)
            {
                throw new InvalidOperationException(
                                                            $"文件目录[{sourcePath}]的文件不存在或已删除");
            }

            // As in Encrypt, whatever this call leaves in sourceBytes is what gets written to
            // destPath.
            BytesConfusion.SourceDecrypt(sourceBytes);

            BytesToFile(sourceBytes, destPath);
        }


        /// <summary>
        /// 读取文件并返回为字节
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static byte[] FileToBytes(string path)
        {
            // Null, not an exception, is the not-found signal that Encrypt and Decrypt check for.
            if (!File.Exists(path))
                return null;

            // 打开文件
            var fileInfo = new FileInfo(path);
            // The buffer is sized from the length when the file is opened; a zero-length file
            // gives an empty array, which the callers still write out as an empty file.
            var buffer = new byte[fileInfo.Length];
            using (var fileStream = fileInfo.OpenRead())
            {
                // 将文件以字节的形式读取出来
                fileStream.Read(buffer, 0, Convert.ToInt32(fileStream.Length));
                fileStream.Close();
            }

            return buffer;
        }

        /// <summary>
        /// 将字节写入指定路径中，并以文件保存
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="path"></param>
        private static void BytesToFile(byte[] buff, string path)
        {
            // The existing target is removed first because FileMode.CreateNew below throws
            // IOException when the file already exists.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            using (var fileStream = new FileStream(path, FileMode.CreateNew))
            {
                var writer = new BinaryWriter(fileStream);
                // 将字节写入文件
                writer.Write(buff, 0, buff.Length);
                writer.Close();
                fileStream.Close();
            }
        }
    }
}
