/*
 * LZMA-compresses a file into the layout FileDecompress reads back: the encoder's coder
 * properties, then the source length as eight bytes, then the compressed data.
 */
using System;
using System.IO;
using UnityEngine;
using SevenZip.Compression.LZMA;

public class FileCompress
{
    string dSourceFileName;
    string dTargetFileName;
    byte[] dBuffer;
    public FileCompress(string sourceFileName, string targetFileName)
    {
        dSourceFileName = sourceFileName;
        dTargetFileName = targetFileName;
        dBuffer = new byte[20 * 1024];
    }

    #region Lzma

    /// <summary>
    /// 直接压
    /// </summary>
    public void CompressFileLZMA()
    {
        Encoder encoder = new SevenZip.Compression.LZMA.Encoder();
        using (FileStream source = new FileStream(dSourceFileName, FileMode.Open))
        using (FileStream dest = new FileStream(dTargetFileName, FileMode.Create))
        {
            encoder.WriteCoderProperties(dest);
            
            // BitConverter writes the length in the machine's byte order; FileDecompress reads it
            // back with ToInt64 from the same position.
            dest.Write(BitConverter.GetBytes(source.Length), 0, 8);       
            encoder.Code(source, dest, source.Length, -1, null);
            dest.Flush();
            dest.Close();
            source.Close();
        }
    }

    #endregion

}
