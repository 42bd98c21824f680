/*
 * Packs a byte array into a single-entry Zip archive at maximum compression, and unpacks either
 * Zip or GZip data back into raw bytes or text. Decompress picks the format from the first four
 * bytes and streams the data through a shared 1MB buffer. DecompressToString then decodes that
 * result with a named encoding.
 */
using System;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

public class ZipUtil
{
    // 1MB缓冲区
    const int BUFF_SIZE = 1 * 1024 * 1024;

    //1MB的静态Buff
    static byte[] tempBuff = new byte[BUFF_SIZE];

    /// <summary>
    /// 压缩字节流
    /// </summary>
    /// <param name="binary"></param>
    /// <returns></returns>
    public static byte[] Compress(byte[] binary)
    {
        // Any failure, including null input, is logged and turns into a null return.
        try
        {
            MemoryStream outputStream = new MemoryStream();
            using (ZipOutputStream zipOutput = new ZipOutputStream(outputStream))
            {
                zipOutput.SetLevel(9);
                ZipEntry entry = new ZipEntry(string.Empty);
                entry.DateTime = System.DateTime.Now;
                zipOutput.PutNextEntry(entry);
                zipOutput.Write(binary, 0, binary.Length);
                zipOutput.Finish();
                // ToArray below still works after the underlying MemoryStream is closed here.
                zipOutput.Close();
            }

            return outputStream.ToArray();
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }

    /// <summary>
    /// 解压字节流
    /// </summary>
    /// <param name="binary"></param>
    /// <returns></returns>
    public static byte[] Decompress(byte[] binary)
    {
        MemoryStream inputStream = new MemoryStream(binary);
        MemoryStream outStream = new MemoryStream();

        // Reads the first four bytes as a little-endian int; input shorter than four bytes throws,
        // since Decompress has no catch.
        int tag = binary[0] | binary[1] << 8 | binary[2] << 16 | binary[3] << 24;
        // A match is read as a GZip stream; anything else is read as a Zip archive.
        if (tag == 559903)
        {
            using (GZipInputStream zipInput = new GZipInputStream(inputStream))
            {
                int read;
                while (true)
                {
                    read = zipInput.Read(tempBuff, 0, tempBuff.Length);
                    if (read > 0)
                    {
                        outStream.Write(tempBuff, 0, read);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            using (ZipInputStream zipInput = new ZipInputStream(inputStream))
            {
                ZipEntry entry;
                // Every entry's bytes are appended to the same output in order, so a multi-entry
                // archive comes back as one concatenated array.
                while ((entry = zipInput.GetNextEntry()) != null)
                {
                    while (true)
                    {
                        int read = zipInput.Read(tempBuff, 0, tempBuff.Length);
                        if (read > 0)
                        {
                            outStream.Write(tempBuff, 0, read);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        return outStream.ToArray();
    }

    /// <summary>
    /// 解压字节流
    /// </summary>
    /// <param name="binary"></param>
    /// <returns></returns>
    public static string DecompressToString(byte[] binary, string encoding)
    {
        byte[] buff = Decompress(binary);

        // An unknown encoding name throws here.
        return Encoding.GetEncoding(encoding).GetString(buff);
    }
}
