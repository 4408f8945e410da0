/*
 * Queues assets for download and runs at most two at once, as a persistent singleton driven by
 * Unity's Update. DownLoad puts an asset in a waiting list, at the front or the back, and in a
 * dictionary keyed by name. Each Update moves the head of that list into the downloading
 * dictionary and starts a StartDownLoad coroutine. That coroutine polls the asset's FileDownLoad,
 * optionally waits for decompression, then calls OnFinishDownload, which sets the error code,
 * frees the slot and notifies the asset. The waiting list and its dictionary must always hold the
 * same assets; each collection pair has its own lock because the cancel and pause paths also
 * change them.
 */
using System;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;

public class DownLoadManager : SingletonDontDestoryUnity<DownLoadManager>
{
    //下载发生的错误
    public enum ErrorCode
    {
        OK,
        Failed,
        Canceled,
        Other,
        MD5Erro,
        /// <summary>
        /// OnFinishDownload leaves this code untouched, so a decompression failure recorded on the
        /// asset survives the final error-code pass.
        /// </summary>
        Decompress,
    }

    /// <summary>
    /// 同时下载的最大数
    /// </summary>
    const int dDefaultDownLoadCount = 2;

    /// <summary>
    /// 下载文件URL的前半部分
    /// </summary>
    static public string rUrlHead = "http://cdn.assets.example/";

    /// <summary>
    /// Update starts nothing until Time.realtimeSinceStartup passes this value; it starts at zero,
    /// so there is no delay until an Android resume sets it one second ahead.
    /// </summary>
    float rTimeOutCheck;

    /// <summary>
    /// 是否准备好开始下载了,
    /// </summary>
    bool dReadyToDownLoad = true;

    /// <summary>
    /// Flips on every Android OnApplicationPause call: true means the next call is handled as a
    /// pause, false as a resume; the pause argument itself is not read.
    /// </summary>
    private bool dCanPauseStartDownLoad = true;

    //未开始下载的队列
    Dictionary<string, AssetBase> dNotDownLoadContainer = new Dictionary<string, AssetBase>(20);
    /// <summary>
    /// Index 0 is the next asset Update starts, so inserting at 0 is how an asset jumps the queue.
    /// </summary>
    List<AssetBase> dNotDownLoadList = new List<AssetBase>(20);

    //正在下载的队列
    Dictionary<string, AssetBase> dDownLoadingContainer = new Dictionary<string, AssetBase>(dDefaultDownLoadCount );

    /// <summary>
    /// These two locks guard the waiting collections and the downloading dictionary; PauseDownload
    /// takes them in this order, waiting first.
    /// </summary>
    System.Object dNotDownLoadContainerLock = new System.Object();
    System.Object dDownLoadingContainerLock = new System.Object();

    /// <summary>
    /// Registers HttpRequestCreator for the "http" prefix, so WebRequest.Create in FileDownLoad
    /// goes through it. Also installs a certificate check that accepts a server only when
    /// SslPolicyErrors is None.
    /// </summary>
    static DownLoadManager()
    {
        WebRequest.RegisterPrefix("http", new HttpRequestCreator());
        if (dRemoteCertificateValidationCallback == null)
        {
            dRemoteCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    (System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
                    {
                        return sslPolicyErrors == SslPolicyErrors.None;
                    });
        }
        ServicePointManager.ServerCertificateValidationCallback = dRemoteCertificateValidationCallback;
    }
    private static RemoteCertificateValidationCallback dRemoteCertificateValidationCallback;

    /// <summary>
    /// 列入下载队列
    /// </summary>
    /// <param name="assetBase">Asset base.</param>
    /// <param name="startDownLoad">Start down load.</param>
    /// <param name="finishDownLoad">Finish down load.</param>
    /// <param name="isAddFront">If set to <c>true</c> insert the front, else insert the last</param>
    public void DownLoad(AssetBase assetBase, Action<AssetBase> startDownLoad, Action<AssetBase> finishDownLoad, bool isAddFront)
    {
        // Names decide duplicates. An asset already downloading is ignored. An already queued one
        // is only moved to the front when isAddFront is true, otherwise it keeps its place. For
        // example, queuing "A" twice with isAddFront true moves the first "A" to index 0 rather
        // than adding a second entry.
        AssetBase tAssetBase = null;        
        
        //是否存在正在下载的队列中
        if (dDownLoadingContainer.TryGetValue(assetBase.Name, out tAssetBase))
        {
            
            return;
        }

        //是否存在未下载的队列中
        if (dNotDownLoadContainer.TryGetValue(assetBase.Name, out tAssetBase))
        {
            if (isAddFront == true)
            {
                lock (dNotDownLoadContainerLock)
                {
                    dNotDownLoadList.Remove(tAssetBase);
                    dNotDownLoadList.Insert(0, tAssetBase);
                }
            }
            return;
        }

        // A new asset goes into both the list and the dictionary under one lock, so Update never
        // sees one without the other.
        lock (dNotDownLoadContainerLock)
        {
            if (isAddFront)
            {
                dNotDownLoadList.Insert(0, assetBase);
            }
            else
            {
                dNotDownLoadList.Add(assetBase);
            }
            dNotDownLoadContainer.Add(assetBase.Name, assetBase);
        }
    }

    /// <summary>
    /// 开始下载
    /// </summary>
    /// <returns>The start down load.</returns>
    private IEnumerator StartDownLoad(AssetBase assetBase)
    {
        // Every run gets a fresh FileDownLoad, which recreates the target file, so an asset
        // restarted after a pause downloads again from its first byte.
        assetBase.FileDownLoad = new FileDownLoad();
        assetBase.FileDownLoad.DownLoadFile(assetBase.Url, assetBase.DownloadPath);
        assetBase.OnStartDownLoad();
        assetBase.IsPaused = false;
        dReadyToDownLoad = true;


        //等待下载完成
        while (assetBase.FileDownLoad != null && assetBase.FileDownLoad.IsDownLoading)
        {
            yield return null;
        }

        //取消下载,如果发生错误，则返回
        if (assetBase.IsCanceled == false && string.IsNullOrEmpty(assetBase.FileDownLoad.dErrorString))
        {
            if (assetBase.IsZipFile())
            {
                StartCoroutine(StartDecompress(assetBase));
            }
            else
            {
                OnFinishDownload(assetBase);
            }

        }
        else
        {
            OnFinishDownload(assetBase);
        }

    }

    /// <summary>
    /// 开始解压
    /// </summary>
    /// <returns>The start decompress.</returns>
    /// <param name="assetBase">Asset base.</param>
    private IEnumerator StartDecompress(AssetBase assetBase)
    {
        // The asset itself sets IsDecompressed; this coroutine only waits for it and then finishes
        // the asset.
        assetBase.StartDecompress();
        while (assetBase.IsDecompressed == false)
        {
            yield return null;
        }
        OnFinishDownload(assetBase);
    }

    /// <summary>
    /// 设置不会因超时而锁屏
    /// </summary>
    private void SetScreenNeverSleep(bool isNotSleep)
    {
        if (isNotSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = 60;
        }
    }

    public void OnFinishDownload(AssetBase assetBase)
    {
        // Start from OK, then canceled wins over a download error. A canceled asset with an error
        // string is reported as Canceled, not Other. This reads FileDownLoad, so it needs the
        // object StartDownLoad created.
        if (assetBase.ErrorCode != ErrorCode.Decompress)
        {
            assetBase.ErrorCode = ErrorCode.OK;

            if (assetBase.IsCanceled)
            {
                assetBase.ErrorCode = ErrorCode.Canceled;
            }

            else if (!string.IsNullOrEmpty(assetBase.FileDownLoad.dErrorString))
            {
                assetBase.ErrorCode = ErrorCode.Other;
            }

        }
 

        // Removing the entry frees one of the two slots, so the next Update can start a queued
        // asset.
        lock (dDownLoadingContainerLock)
        {
            dDownLoadingContainer.Remove(assetBase.Name);
        }

        assetBase.OnFinishDownLoad();
    }

    /// <summary>
    /// A running asset is removed and then canceled. A queued one is removed from both waiting
    /// collections. Unknown, null or empty names do nothing. Because the running entry is already
    /// gone, the later Remove in OnFinishDownload finds nothing.
    /// </summary>
    public void CancelDownload(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        AssetBase assetBase = null;
        if (dDownLoadingContainer.TryGetValue(name, out assetBase))
        {
            lock (dDownLoadingContainerLock)
            {
                dDownLoadingContainer.Remove(assetBase.Name);
            }
            assetBase.Cancel();
        }
        else if (dNotDownLoadContainer.TryGetValue(name, out assetBase))
        {
            lock (dNotDownLoadContainerLock)
            {
                dNotDownLoadList.Remove(assetBase);
                dNotDownLoadContainer.Remove(assetBase.Name);
            }
        }

    }

    public void CancelAllDownload()
    {
        // Stopping the coroutines first means OnFinishDownload is not called for the assets
        // canceled below.
        this.StopAllCoroutines();

        lock (dNotDownLoadContainerLock)
        {
            dNotDownLoadList.Clear();
            dNotDownLoadContainer.Clear();
        }

        lock (dDownLoadingContainerLock)
        {
            foreach (var item in dDownLoadingContainer)
            {
                item.Value.Cancel();
            }
            dDownLoadingContainer.Clear();
        }

    }

    /// <summary>
    /// 应用暂停情况下停止下载
    /// </summary>
    public void PauseDownload()
    {
        
        // Each running asset is stopped with PauseCancel and reinserted at index 0. Running assets
        // therefore restart before anything already waiting. With A and B running in that
        // enumeration order, B ends at index 0 and A at index 1.
        lock (dNotDownLoadContainerLock)
        {
            lock (dDownLoadingContainerLock)
            {
                foreach (var item in dDownLoadingContainer)
                {
                    item.Value.PauseCancel();
                    dNotDownLoadList.Insert(0, item.Value);
                    dNotDownLoadContainer.Add(item.Value.Name, item.Value);

                }
                dDownLoadingContainer.Clear();
            }
        }
    }

    void Update()
    {
        // A new download starts only when something waits, fewer than two are running, the ready
        // flag is set and the resume delay has passed. With two running, nothing starts until
        // OnFinishDownload frees a slot.
        if (dNotDownLoadContainer.Count > 0 && dDownLoadingContainer.Count < dDefaultDownLoadCount && dReadyToDownLoad)
        {
            if (dReadyToDownLoad == false || rTimeOutCheck < Time.realtimeSinceStartup)
            {
                AssetBase assetBase = null;
                lock (dNotDownLoadContainerLock)
                {
                    // The head is taken out of both waiting collections. A canceled asset is then
                    // dropped instead of started.
                    assetBase = dNotDownLoadList[0];
                    dNotDownLoadList.RemoveAt(0);
                    dNotDownLoadContainer.Remove(assetBase.Name);
                }

                if (assetBase != null && !assetBase.IsCanceled)
                {
                    lock (dDownLoadingContainerLock)
                    {
                        dDownLoadingContainer.Add(assetBase.Name, assetBase);
                    }
                    StartCoroutine(StartDownLoad(assetBase));
                }

            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Only Android reacts. The first call pauses and requeues the running downloads. The next
        // call re-enables starting after a one-second delay.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (dCanPauseStartDownLoad)
            {
                dCanPauseStartDownLoad = false;
                dReadyToDownLoad = false;
                PauseDownload();
            }
            else
            {
                dCanPauseStartDownLoad = true;
                rTimeOutCheck = Time.realtimeSinceStartup + 1f;
                dReadyToDownLoad = true;
            }
        }

    }

    /// <summary>
    /// Setting the flag lets Update start queued downloads again.
    /// </summary>
    void PauseStartDownload()
    {
        dReadyToDownLoad = true;
    }

    protected override void OnDestroy()
    {
        // The base singleton teardown runs first, then every queued and running download is
        // canceled.
        base.OnDestroy();
        CancelAllDownload();   
    }

}
