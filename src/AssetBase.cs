/*
 * Describes one downloadable asset: its name, remote URL, download and local paths, expected MD5,
 * size and version, along with its live download and unpack state. DownLoad passes the asset to
 * the DownLoadManager singleton, with its own OnStartDownLoad and OnFinishDownLoad as hooks. When
 * a transfer ends, the finish hook checks the file's MD5, releases the FileDownLoad and runs the
 * caller's finish callback. It then deletes the local file if an error was recorded, and resets
 * the cancel flag and error code. Cancel and PauseCancel stop a running transfer or unpack, and
 * Load, LoadAsset and UnLoad are virtual hooks that subclasses such as BundleAsset fill in.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;

public class AssetBase
{
    /// <summary>
    /// Scratch buffer that subclasses reuse when building paths; its contents are only valid until
    /// the next builder call.
    /// </summary>
    protected StringBuilder stringBuilder = new StringBuilder(512);
    /// <summary>
    /// Set by every DownLoad call, so a second DownLoad before the first finishes replaces the pair
    /// that OnStartDownLoad and OnFinishDownLoad will invoke.
    /// </summary>
    public Action<AssetBase> startCallback;

    public Action<AssetBase> finishCallback;

    /// <summary>
    /// Non-null only while an unpack started by StartDecompress is running; DecompressFinish and
    /// Cancel clear it.
    /// </summary>
    private FileDecompress fileDecompress;
    /// <summary>
    /// Marker that IsZipFile looks for in the download file's extension; subclasses strip it to get
    /// the unpacked file's name and path.
    /// </summary>
    public const string ZipSuffix = "_zip";
    private string name;

    private string relativePath;

    private bool decompressed;
    private bool keepLocalFile;
    private bool downloaded;
    private bool paused;
    private bool canceled;
    private object loadedObject;
    private AssetsType assetsType;
    /// <summary>
    /// Stays OK unless a step records a failure; OnFinishDownLoad resets it to OK only after the
    /// finish callback and the error cleanup have read it.
    /// </summary>
    private DownLoadManager.ErrorCode errorCode;
    /// <summary>
    /// Non-null means a transfer is in flight, which is all IsDownloading checks.
    /// </summary>
    private FileDownLoad fileDownLoad;

    private int version;

    private string md5;

    private string localPath;

    private string downloadPath;

    private string url;

    private Uri uri;

    private int size;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="AssetBase"/> class.
    /// </summary>
    public AssetBase()
    {

    }

    public bool IsDecompressed
    {
        get
        {
            return this.decompressed;
        }

        set
        {
            this.decompressed = value;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }

        set
        {
            this.name = value;
        }
    }

    public string RelativePath
    {
        get
        {
            return this.relativePath;
        }

        set
        {
            this.relativePath = value;
        }
    }

    public bool KeepLocalFile
    {
        get
        {
            return this.keepLocalFile;
        }

        set
        {
            this.keepLocalFile = value;
        }
    }

    public int Version
    {
        get
        {
            return this.version;
        }

        set
        {
            this.version = value;
        }
    }

    public int Size
    {
        get
        {
            return this.size;
        }

        set
        {
            this.size = value;
        }
    }

    public string Md5
    {
        get
        {
            return this.md5;
        }

        set
        {
            this.md5 = value;
        }
    }

    public virtual string LocalPath
    {
        get
        {
            return this.localPath;
        }

        set
        {
            this.localPath = value;
        }
    }

    public virtual string DownloadPath
    {
        get
        {
            return this.downloadPath;
        }

        set
        {
            this.downloadPath = value;
        }
    }

    public virtual string Url
    {
        get
        {
            return this.url;
        }

        set
        {
            this.url = value;
        }
    }

    public virtual Uri Uri
    {
        get
        {
            return this.uri;
        }
        set
        {
            this.uri = value;
        }
    }

    public object LoadedObject
    {
        get
        {
            return this.loadedObject;
        }
        set
        {
            this.loadedObject = value;
        }
    }

    public AssetsType AssetsType
    {
        get
        {
            return this.assetsType;
        }

        set
        {
            this.assetsType = value;
        }
    }

    public DownLoadManager.ErrorCode ErrorCode
    {
        get
        {
            return this.errorCode;
        }

        set
        {
            this.errorCode = value;
        }
    }

    public virtual bool IsLoaded
    {
        get
        {
            if (this.LoadedObject == null)
            {
                return false;
            }
            return true;
        }
    }

    public virtual bool IsDownloaded
    {
        get
        {
            return this.downloaded;
        }

        set
        {
            this.downloaded = value;
        }
    }

    public virtual bool IsDownloading
    {
        get
        {
            if (this.FileDownLoad == null)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// During a transfer the raw fraction is scaled by 0.9, so the value tops out at 0.9 until
    /// IsDownloaded turns true; for example, half transferred gives 0.45.
    /// </summary>
    public float Progress
    {
        get
        {
            if (this.IsDownloaded)
            {
                return 1f;
            }
            else if (this.IsDownloading)
            {
                return this.FileDownLoad.Progress * 0.9f;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Uses the same 0.9 scaling in size units: with Size 1000 and transfer progress 0.5, this
    /// returns 450.
    /// </summary>
    public float DownloadedSize
    {
        get
        {
            if (this.IsDownloaded)
            {
                return this.Size;
            }
            else if (this.IsDownloading)
            {
                return this.FileDownLoad.Progress * this.Size * 0.9f;
            }
            return 0f;
        }

    }

    public bool IsPaused
    {
        get
        {
            return this.paused;
        }

        set
        {
            this.paused = value;
        }
    }

    public bool IsCanceled
    {
        get
        {
            return this.canceled;
        }

        // Only Cancel and PauseCancel set this flag, and only OnFinishDownLoad clears it.
        private set
        {
            this.canceled = value;
        }
    }

    public FileDownLoad FileDownLoad
    {
        get
        {
            return this.fileDownLoad;
        }

        set
        {
            this.fileDownLoad = value;
        }
    }

    /// <summary>
    /// isAddFront is passed straight to the manager's queue; the asset's own hooks, not the
    /// caller's callbacks, are what the manager calls.
    /// </summary>
    public virtual void DownLoad(Action<AssetBase> startCallback, Action<AssetBase> finishCallback, bool isAddFront)
    {
        this.startCallback = startCallback;
        this.finishCallback = finishCallback;
        SingletonDontDestoryUnity<DownLoadManager>.Instance.DownLoad(this, OnStartDownLoad, OnFinishDownLoad, isAddFront);
    }

    /// <summary>
    /// 取消下载
    /// </summary>
    public void Cancel()
    {
        // This guard makes repeated calls do nothing until OnFinishDownLoad clears the flag.
        // Dropping the FileDownLoad reference makes IsDownloading false straight away.
        if (!IsCanceled)
        {
            IsCanceled = true;
            if (FileDownLoad != null)
            {
                FileDownLoad.CancelDownLoad();
                FileDownLoad = null;
            }
            if (fileDecompress != null)
            {
                fileDecompress.Cancel();
                fileDecompress = null;
            }
        }
    }

    /// <summary>
    /// Works like Cancel but also sets IsPaused; AssetManager's pack finish handlers return early
    /// for a paused asset, so it is not counted as finished or failed.
    /// </summary>
    public void PauseCancel()
    {
        if (!IsCanceled)
        {
            IsPaused = true;
            IsCanceled = true;
            if (FileDownLoad != null)
            {
                FileDownLoad.CancelDownLoad();
                FileDownLoad = null;
            }
            if (fileDecompress != null)
            {
                fileDecompress.Cancel();
                fileDecompress = null;
            }
        }
    }

    /// <summary>
    /// Called when [start down load].
    /// </summary>
    public void OnStartDownLoad()
    {
        // Reports this asset to the start callback stored by DownLoad, if there is one.
        if (this.startCallback != null)
        {
            this.startCallback(this);
        }
    }

    /// <summary>
    /// 传递进来的this一定是当前对象。
    /// </summary>
    public void OnStartDownLoad(AssetBase asset)
    {
        // Passes the given asset through unchanged; a null start callback is simply skipped.
        if (this.startCallback != null)
        {
            this.startCallback(asset);
        }
    }

    /// <summary>
    /// Hashes the file at LocalPath and writes each byte as two lowercase hex digits, giving a
    /// 32-character string. Any exception, such as a missing file, is logged and turned into a null
    /// result. The file is closed in the finally block even if hashing throws.
    /// </summary>
    public string GetMd5Hash()
    {
        string strReturn = "";
        try
        {
            FileStream file = new FileStream(LocalPath, FileMode.Open, FileAccess.Read);
            MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal;
            try
            {
                retVal = md5.ComputeHash(file);
            }
            finally
            {
                file.Close();
            }

            StringBuilder stringbuild = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                stringbuild.Append(retVal[i].ToString("x2"));
            }
            strReturn = stringbuild.ToString();
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            strReturn = null;
        }
        return strReturn;
    }

    /// <summary>
    /// When no expected MD5 is set, the check is skipped and this returns true. A hashing failure
    /// returns false. Otherwise the computed lowercase hex must compare equal to Md5, so the
    /// expected value has to be in the same lowercase form.
    /// </summary>
    public bool ConparisonMd5()
    {
        if (string.IsNullOrEmpty(Md5))
        {
            return true;
        }
        string md5 = GetMd5Hash();
        if (string.IsNullOrEmpty(md5))
        {
            return false;
        }
        return md5.CompareTo(Md5) == 0;
    }

    /// <summary>
    /// 传递进来的this一定是当前对象。
    /// </summary>
    /// <param name="asset">The asset.</param>
    public void OnFinishDownLoad(AssetBase asset)
    {
        // Order matters here. The MD5 result is recorded before the callback so the callback sees
        // the error. FileDownLoad is cleared first so IsDownloading is already false. The file is
        // deleted and the state reset only after the callback has read ErrorCode.
        if (!ConparisonMd5())
        {
            asset.ErrorCode = DownLoadManager.ErrorCode.MD5Erro;
        }
        if (FileDownLoad != null)
        {
            FileDownLoad.Destory();
            FileDownLoad = null;
        }
        if (this.finishCallback != null)
        {
            finishCallback(asset);
        }
        // Any recorded error, whether MD5, unpack or cancel, removes the local file unless
        // KeepLocalFile is set.
        if (ErrorCode != DownLoadManager.ErrorCode.OK)
        {
            DeleteLocalFile();
        }
        IsCanceled = false;
        ErrorCode = DownLoadManager.ErrorCode.OK;
    }

    /// <summary>
    /// 由FileDown调用，不要手动调用。
    /// </summary>
    public void OnFinishDownLoad()
    {
        // Treats this asset as the finished one, so the parameter overload's asset and this are
        // the same object.
        OnFinishDownLoad(this);
    }

    /// <summary>
    /// Deletes the local file.
    /// </summary>
    public void DeleteLocalFile()
    {
        // File.Delete refuses read-only files, so the read-only bit is cleared first;
        // KeepLocalFile turns the whole method into a no-op.
        if (this.KeepLocalFile)
        {
            return;
        }
        if (File.Exists(this.LocalPath))
        {
            FileAttributes fileAttributes = File.GetAttributes(this.LocalPath);
            if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                fileAttributes &= (~FileAttributes.ReadOnly);
                File.SetAttributes(this.LocalPath, fileAttributes);
            }
            File.Delete(this.LocalPath);
        }
    }

    /// <summary>
    /// Determines whether the downloaded file is a zip file.
    /// </summary>
    public bool IsZipFile()
    {
        // This is a substring test on the extension: "a.unity3d_zip" has the extension
        // ".unity3d_zip", so it counts as a zip file.
        return Path.GetExtension(this.DownloadPath).Contains(AssetBase.ZipSuffix);
    }

    /// <summary>
    /// Decompresses the finish.
    /// </summary>
    public void DecompressFinish(bool succeeded)
    {
        // On both success and failure the asset is marked decompressed and the archive at
        // DownloadPath is deleted; a failure is shown only through ErrorCode.Decompress.
        if (!succeeded)
        {
            ErrorCode = DownLoadManager.ErrorCode.Decompress;
        }
        IsDecompressed = true;
        File.Delete(this.DownloadPath);
        fileDecompress = null;
        GC.Collect();
    }

    /// <summary>
    /// Starts the decompress.
    /// </summary>
    public void StartDecompress()
    {
        // Unpacks DownloadPath into LocalPath; IsDecompressed stays false until FileDecompress
        // calls DecompressFinish.
        IsDecompressed = false;
        fileDecompress = new FileDecompress(this.DownloadPath, this.LocalPath, DecompressFinish);
        fileDecompress.Decompress();
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public virtual void Init()
    {

    }

    /// <summary>
    /// Loads this instance.
    /// </summary>
    public virtual bool Load()
    {
        // The base class loads nothing and only reports whether LoadedObject is already set.
        return IsLoaded;
    }

    /// <summary>
    /// Loads the asset.
    /// </summary>
    /// <param name="assetName">Name of the asset.</param>
    public virtual object LoadAsset(string assetName)
    {
        // The base class has no named contents, so it always returns null; BundleAsset overrides
        // this.
        return null;
    }

    /// <summary>
    /// Loads the asset.
    /// </summary>
    public virtual object LoadAsset()
    {
        // Returns null in the base class; subclasses decide what the default asset is.
        return null;
    }

    /// <summary>
    /// Uns the load.
    /// </summary>
    public virtual void UnLoad(bool unloadAllLoadedObjects)
    {
    }
}
