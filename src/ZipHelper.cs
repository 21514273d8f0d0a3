/*
 * Zips the top-level files of a folder into one archive over several frames, then passes the
 * archive path to LocalLogManager.SendFile with its log zip URL. CreateZip adds a trailing
 * separator and starts the CreateZipFiles coroutine, which reads each entry whole, stores it with
 * a CRC, and yields after each file.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using SolreLor;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using ReadBook;
using UnityEngine;


public class ZipHelper:TSingleton<ZipHelper>
{
    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="sourceFilePath">要压缩的文件夹路径</param>
    /// <param name="destinationZipFilePath">压缩后的文件路径</param>
    public void CreateZip(string sourceFilePath, string destinationZipFilePath)
    {
        // An empty path makes the index -1 and throws before any coroutine starts.
        if (sourceFilePath[sourceFilePath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            sourceFilePath += System.IO.Path.DirectorySeparatorChar;
        MethodManager.Singleton.DoCoroutine(CreateZipFiles(sourceFilePath, destinationZipFilePath));
    }

    /// <summary>
    /// 压缩文件
    /// </summary>
    private IEnumerator CreateZipFiles(string sourceFilePath, string destinationZipFilePath)
    {
        // CodePage is a static library setting, so this also affects any later zip work in the
        // process.
        ZipStrings.CodePage = System.Text.Encoding.ASCII.CodePage;
        ZipOutputStream zipStream = new ZipOutputStream(File.Create(destinationZipFilePath));
        zipStream.SetLevel(6);
        Crc32 crc = new Crc32();
        //获取文件路径下所有文件
        string[] filesystemEntries = Directory.GetFileSystemEntries(sourceFilePath);
        // Entries are top level only and include subfolders; File.OpenRead fails on a folder,
        // which is logged and skipped via continue, so folders never become entries.
        foreach (string file in filesystemEntries)
        {
            byte[] buffer;
            ZipEntry entry;
            FileStream fileStream = null;
            try
            {
                fileStream = File.OpenRead(file);
                buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);
                // Name is the bare file name of the entry, taken with the platform's own separators.
                entry = new ZipEntry(Path.GetFileName(file))
                {
                    DateTime = System.DateTime.Now,
                    Size = fileStream.Length
                };
            }
            catch (Exception ex)
            {
                LogUtils.LogException(ex);
                continue;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }

            crc.Reset();
            crc.Update(buffer);
            entry.Crc = crc.Value;
            try
            {
                zipStream.PutNextEntry(entry);
                zipStream.Write(buffer, 0, buffer.Length);
            }
            catch (Exception ex)
            {
                LogUtils.LogException(ex);
            }
            // Yields after every file, including ones whose write failed, so large folders spread
            // across frames.
            yield return 1;
        }
        zipStream.Finish();
        zipStream.Close();
        LocalLogManager.Singleton.SendFile(destinationZipFilePath, LocalLogManager.log_zip_url);
    }
}
