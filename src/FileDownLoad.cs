/*
 * Downloads one URL to a file on a BackgroundWorker thread and exposes IsDownLoading, Progress,
 * TotalLength and dErrorString for polling from the main thread. DownLoadFile creates the target
 * directory, resets the state and starts the worker. DoDownLoadWork streams the response in
 * 1024-byte chunks and reports a percentage, which DownLoadProgressChanged turns into 0–1.
 * DownLoadFinish clears IsDownLoading. A failure shows only as non-empty dErrorString text, which
 * callers check after IsDownLoading turns false.
 */
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using UnityEngine;

public class FileDownLoad
{
    /// <summary>
    /// Milliseconds, passed to WebRequest.Timeout when no timeout is given.
    /// </summary>
    const int dOutTime = 30000;//30s

    BackgroundWorker dBackgroundWorker;

    string dUrl;
    string dFilePath;

    WebResponse dWebRespons;
    WebRequest dWebRequest;
    byte[] dDataBuffer;



    /// <summary>
    /// Bytes written so far; reset to zero for each download and compared against TotalLength.
    /// </summary>
    long dReceive;

    Action dEndAction;

    bool dIsDownLoading;
    float dProgress;
    long dTotalLength;
    string dErrorMessage;

    int dTimeOut = dOutTime;

    public bool IsDownLoading
    {
        get
        {
            return dIsDownLoading;
        }
        private set
        {
            dIsDownLoading = value;
        }
    }

    public float Progress
    {
        get
        {
            return dProgress;
        }
        private set
        {
            dProgress = value;
        }
    }

    public long TotalLength
    {
        get
        {
            return dTotalLength;
        }
        private set
        {
            dTotalLength = value;
        }
    }

    /// <summary>
    /// 出错了
    /// </summary>
    /// <value>The error text, empty if no error occurred.</value>
    public string dErrorString
    {
        get
        {
            return dErrorMessage;
        }
        set
        {
            dErrorMessage = value;
        }
    }

    public FileDownLoad()
    {
        IsDownLoading = false;
        dErrorString = string.Empty;
        Progress = 0;
        // Stays -1 until a response arrives; ContentLength is also -1 when the server sends no
        // length.
        TotalLength = -1;
        dDataBuffer = new byte[1024];

        dReceive = 0;
    }

    /// <summary>
    /// IsDownLoading is cleared at once, so a poller stops waiting without waiting for the worker.
    /// The worker sees the cancellation request at its next chunk. Progress is reset to 0 even when
    /// nothing was running.
    /// </summary>
    public void CancelDownLoad()
    {
        if (IsDownLoading)
        {
            IsDownLoading = false;
            if (dBackgroundWorker != null && dBackgroundWorker.IsBusy)
            {
                dBackgroundWorker.CancelAsync();
            }
            dWebRequest = null;
            Destory();

        }
        Progress = 0;
    }

    public void Destory()
    {
        dBackgroundWorker = null;
    }

    /// <summary>
    /// 开始
    /// </summary>
    /// <param name="url">地址</param>
    /// <param name="filepath">路径</param>
    public void DownLoadFile(string url,string filepath)
    {
        DownLoadFile(url,filepath,dOutTime);
    }
    /// <summary>
    /// 开始
    /// </summary>
    /// <param name="url">地址</param>
    /// <param name="filepath">路径</param>
    /// <param name="timeout">超时时间</param>
    public void DownLoadFile(string url, string filepath,int timeout)
    {
        // A second call while a download runs is ignored rather than queued.
        if (IsDownLoading)
        {
            return;
        }
        dUrl = url;
        string directoryPath = Path.GetDirectoryName (filepath);
        if (! Directory.Exists (directoryPath))
        {
            Directory.CreateDirectory (directoryPath);
        }
        Debug.Log("DownLoadFile");
        dFilePath = filepath;
        dTimeOut = timeout;
        dReceive = 0;
        dErrorString = string.Empty;
        dBackgroundWorker = new BackgroundWorker();
        // The flag is set before RunWorkerAsync, so a caller polling right after this call already
        // sees true.
        IsDownLoading = true;
        dBackgroundWorker.DoWork += DoDownLoadWork;
        dBackgroundWorker.ProgressChanged += DownLoadProgressChanged;
        dBackgroundWorker.RunWorkerCompleted += DownLoadFinish;
        dBackgroundWorker.WorkerReportsProgress = true;
        dBackgroundWorker.WorkerSupportsCancellation = true;
        dBackgroundWorker.RunWorkerAsync();

    }

    public void DoDownLoadWork(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker bgWorker = sender as BackgroundWorker;
        try
        {
            dWebRequest = WebRequest.Create(dUrl);
            dWebRequest.Timeout = dTimeOut;
            dWebRespons = dWebRequest.GetResponse();
            Stream stream = dWebRespons.GetResponseStream();
            // FileMode.Create truncates any earlier file, so each download writes from the start.
            FileStream tFileStream = new FileStream(dFilePath, FileMode.Create);

                try
                {
                    TotalLength = dWebRespons.ContentLength;
                    // Without a content length (-1) the body is read until the server ends it.
                    while (TotalLength < 0 || dReceive < TotalLength)
                    {
                        if (bgWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }
                        int length = stream.Read(dDataBuffer, 0, 1024);
                        // A read of zero means the stream ended. With a known length that came too
                        // early, the download is marked interrupted. With an unknown length it is
                        // the normal end.
                        if (length <= 0)
                        {
                            if (TotalLength >= 0)
                            {
                                dErrorString = "DownLoad interrupted";
                            }
                            break;
                        }
                        tFileStream.Write(dDataBuffer, 0, length);
                        dReceive += length;
                        int percent = 0;
                        if (TotalLength > 0)
                        {
                            // For example, 512 of 2048 bytes gives 25, which becomes a Progress of
                            // 0.25. Without a known length the percent stays 0.
                            percent = (int)(((float)dReceive / TotalLength) * 100);
                        }
                        bgWorker.ReportProgress(percent);
                    }
                }
                finally
                {
                    // Runs on success, cancellation and read errors alike, so the file and the
                    // response are always closed.
                    tFileStream.Close();
                    stream.Close();
                    dWebRespons.Close();
                }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            // The full exception text becomes the error, which OnFinishDownload in the manager
            // maps to ErrorCode.Other.
            dErrorString = ex.ToString();
        }
        
    }

    public void DownLoadProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        Progress = e.ProgressPercentage*0.01f;
    }

    public void DownLoadFinish(object sender, RunWorkerCompletedEventArgs e)
    {

        Debug.Log("DownLoad Ok!!!!");
        if (dEndAction != null)
            dEndAction();
        // Clearing the flag here is what ends the manager's wait loop for this download.
        IsDownLoading = false;
    }
}
