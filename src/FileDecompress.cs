/*
 * Decompresses a file written by FileCompress on a BackgroundWorker thread and reports success
 * through an optional callback. Decompress starts the worker. DoDecompress reads the properties
 * and length header and runs the LZMA decoder, handing it the worker and event arguments.
 * DecompressFinish then passes IsOk to dAction. An exception, a cancellation or a worker error all
 * turn IsOk false.
 */
using System;
using System.ComponentModel;
using System.IO;
using UnityEngine;
using SevenZip.Compression.LZMA;

public class FileDecompress
{
    string dSourceFileName;
    string dTargetFileName;
    BackgroundWorker dBackgroundWorker;
    public Action<bool> dAction;
    float rProgress;

    /// <summary>
    /// Starts true and is only ever cleared, so one failure marks the whole run as failed.
    /// </summary>
    private bool IsOk = true;
    public FileDecompress(string sourceFileName, string targetFileName, Action<bool> action)
    {
        dSourceFileName = sourceFileName;
        dTargetFileName = targetFileName;
        IsOk = true;
        dAction = action;
        Progress = 0;
    }

    public FileDecompress(string sourceFileName, string targetFileName)
    {
        dSourceFileName = sourceFileName;
        dTargetFileName = targetFileName;
        IsOk = true;
        dAction = null;
    }

    public float Progress
    {
        set
        {
            rProgress = value;
        }
        get
        {
            return rProgress;
        }
    }

    /// <summary>
    /// Only requests cancellation. The work stops when the decoder, which receives the worker, acts
    /// on that request.
    /// </summary>
    public void Cancel()
    {
        if (dBackgroundWorker != null && dBackgroundWorker.IsBusy)
            dBackgroundWorker.CancelAsync();
    }

    public void Decompress()
    {
        dBackgroundWorker = new BackgroundWorker();
        dBackgroundWorker.DoWork += DoDecompress;
        dBackgroundWorker.RunWorkerCompleted += DecompressFinish;
        dBackgroundWorker.WorkerSupportsCancellation = true;
        dBackgroundWorker.RunWorkerAsync();
    }

    public void DoDecompress(object sender, DoWorkEventArgs e)
    {
        try
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            Decoder LZMADecompress = new Decoder();
            using (FileStream source = new FileStream(dSourceFileName, FileMode.Open))
            using (FileStream dest = new FileStream(dTargetFileName, FileMode.Create))
            {
                // The header must match FileCompress: the coder properties come first, then an
                // eight-byte uncompressed length.
                byte[] properties = new byte[5];
                source.Read(properties, 0, 5);
                byte[] LengthB = new byte[8];
                source.Read(LengthB, 0, 8);
                long length = BitConverter.ToInt64(LengthB, 0);
                LZMADecompress.SetDecoderProperties(properties);
                // The remaining source length is the input size; the header length is the expected
                // output size.
                LZMADecompress.Code(source, dest, source.Length, length, null, backgroundWorker, e);
                dest.Flush();
                dest.Close();
                source.Close();
            }
        }
        catch (Exception ex)
        {
            // Errors are caught and logged here, so the worker completes normally and the failure
            // reaches the callback only through IsOk.
            IsOk = false;
            Debug.Log("Decompress Erro!" + ex.Message);
        }

    }

    public void DecompressFinish(object sender, RunWorkerCompletedEventArgs e)
    {
        Debug.Log("DecompressFinish");
        // e.Cancelled is true when the decoder marked the DoWorkEventArgs it received as canceled.
        if (e.Cancelled || e.Error != null)
            IsOk = false;

        if (dAction != null)
            dAction(IsOk);
    }

    public void DecompressFileLZMA()
    {
        
    }
}
