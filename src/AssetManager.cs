/*
 * Keeps the catalogue of every known asset, grouped by AssetsType and then by name, and
 * coordinates downloads of groups of assets. Awake runs only on the surviving singleton. It sets
 * the root path, fills the catalogue from the main file data, using a debug variant when DebugMode
 * is set, and then walks the root folder deleting files that no catalogue entry owns. The pack
 * download methods give each asset to AssetBase.DownLoad with one shared finish handler, which
 * counts results and reports a single SUCCEED, FAIL or CANCEL once every counted asset has
 * finished. Lookups try AssetBundles first and then LocalAssets, and LoadAsset loads the owning
 * asset on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class AssetManager : SingletonDontDestoryUnity<AssetManager>
{
    /// <summary>
    /// Read in Awake and in BundleAsset.GetPathName, so it must be set before Awake runs to pick
    /// the debug catalogue and paths.
    /// </summary>
    public static bool DebugMode = false;

    private static string mainFileName = "MainFile";
    private static string mainFileDebugName = "MainFileDebug";
    /// <summary>
    /// VersionFolder and RootFolder are used by BundleAsset to build the remote URL and the local
    /// paths.
    /// </summary>
    public static string VersionFolder = "V001";
    public static string RootFolder = "WildHunter";
    private static string rootPath;

    /// <summary>
    /// Maps an asset type to a dictionary keyed by asset name.
    /// </summary>
    private Dictionary<AssetsType, Dictionary<string, AssetBase>> assetDict;
    /// <summary>
    /// Static, so it outlives any one instance; only the presence of a region name is read, never
    /// the stored value.
    /// </summary>
    private static Dictionary<string, int> checkedRegions = new Dictionary<string, int>();

    /// <summary>
    /// Creates an empty inner dictionary for each enum value up front, so GetAssetByName normally
    /// finds one without reaching its catch path.
    /// </summary>
    private void InitAssetFileDict()
    {
        Array array = Enum.GetValues(typeof(AssetsType));
        assetDict = new Dictionary<AssetsType, Dictionary<string, AssetBase>>(array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            AssetsType type = (AssetsType)array.GetValue(i);
            Dictionary<string, AssetBase> dict = new Dictionary<string, AssetBase>();
            assetDict.Add(type, dict);
        }
    }

    private void RebuildAssetFile(List<AssetBase> assets)
    {
        for (int i = 0; i < assets.Count; i++)
        {
            AddAsset(assets[i]);
        }
    }

    /// <summary>
    /// The first asset registered under a name wins; a later asset with the same name and type is
    /// ignored without any message.
    /// </summary>
    private void AddAsset(AssetBase asset)
    {
        Dictionary<string, AssetBase> dict = GetAssetByName(asset.AssetsType);
        if (!dict.ContainsKey(asset.Name))
        {
            dict.Add(asset.Name, asset);
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for a type with no entry; the catch creates and
    /// stores an empty dictionary, so callers always get a dictionary back, never null.
    /// </summary>
    public Dictionary<string, AssetBase> GetAssetByName(AssetsType type)
    {
        Dictionary<string, AssetBase> dict = null;
        try
        {
            dict = assetDict[type];
        }
        catch (KeyNotFoundException)
        {
            Dictionary<string, AssetBase> newDict = new Dictionary<string, AssetBase>();
            this.assetDict.Add(type, newDict);
            dict = newDict;
        }
        return dict;
    }
    /// <summary>
    /// Loads the finished asset, takes an AudioClip from it by name, and plays the clip on a new
    /// GameObject.
    /// </summary>
    private void TestFinsih(AssetBase asset)
    {
        asset.Load();
        AudioClip clip = asset.LoadAsset("bgm_drivehunt") as AudioClip;
        GameObject gameObject = new GameObject();
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
    }  

    /// <summary>
    /// Queues the named asset at the front of the download queue, with TestFinsih as the finish
    /// callback.
    /// </summary>
    public void Test()
    {
        AssetBase asset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset("bgm_drivehunt");
        if (asset != null)
        {
            asset.DownLoad(null, TestFinsih, true);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // base.Awake can leave another instance as the singleton; a duplicate returns here before
        // it touches the static rootPath or the catalogue.
        if (Instance != this)
        {
            return;
        }
        rootPath = Path.Combine(Application.persistentDataPath, AssetManager.RootFolder);
        this.InitAssetFileDict();
        if (AssetManager.DebugMode)
        {
            ProcessAssetFile(mainFileDebugName);
        }
        else
        {
            ProcessAssetFile(mainFileName);
        }
        // Must come after the catalogue is built; with an empty catalogue, every file would look
        // unowned and be deleted.
        DeleteNoUseFiles(rootPath);
    }
    void Wait()
    {

    }
    /// <summary>
    /// The first check of a region gathers every named asset, including ones already ready and null
    /// for names missing from the catalogue, and returns false if any is neither loaded nor
    /// downloaded. The region is cached only when everything is ready; later calls return true with
    /// assets left null. For example, names [a, b] with b not downloaded return false with [A, B],
    /// and nothing is cached.
    /// </summary>
    public bool RegionFileCheck(string regionName, out List<AssetBase> assets)
    {
        assets = null;
        bool canLoadAll = true;
        if (!checkedRegions.ContainsKey(regionName))
        {
            List<string> stringList = DataManager.GetRegionList(regionName);
            if (stringList != null)
            {
                for (int i = 0; i < stringList.Count; i++)
                {
                    if (!IsCanLoadAsset(stringList[i]))
                    {
                        canLoadAll = false;
                    }
                    if (assets == null)
                    {
                        assets = new List<AssetBase>();
                    }
                    assets.Add(GetAsset(stringList[i]));
                }
            }
            if (canLoadAll)
            {
                checkedRegions.Add(regionName, 1);
            }
        }
        return canLoadAll;
    }

    public enum PackDownLoadState
    {
        SUCCEED,
        FAIL,
        CANCEL
    }

    /// <summary>
    /// The counters live in the closure and are shared by every asset's finish call.
    /// Already-downloaded assets are counted at once, and the callback fires when finishCount
    /// reaches totalCount. For example, with three assets where one is already present, one fails
    /// as Canceled and one succeeds, the result is failCount 1 and CANCEL.
    /// </summary>
    public void DownLoadRegionFiles(List<AssetBase> assets, Action<PackDownLoadState, string> callback, bool isAddFront, string regionName)
    {
        int totalCount = assets.Count;
        int failCount = 0;
        int finishCount = 0;
        bool isFailByCancel = false;
        System.Action<AssetBase> finsihFun = delegate(AssetBase asset)
        {
            if (asset.IsPaused)
            {
                return;
            }
            finishCount++;
            // For a BundleAsset, IsDownloaded also requires ErrorCode OK, so an MD5 mismatch
            // counts as a failure here. The callback runs before OnFinishDownLoad resets the code,
            // so Canceled is still visible.
            if (!asset.IsDownloaded)
            {
                if (asset.ErrorCode == DownLoadManager.ErrorCode.Canceled)
                {
                    isFailByCancel = true;
                }
                failCount++;
            }
            if (finishCount >= totalCount)
            {
                if (failCount <= 0)
                {
                    callback(PackDownLoadState.SUCCEED, regionName);
                }
                else
                {
                    // A single canceled failure is enough to report CANCEL, even if other assets
                    // failed for different reasons.
                    if (isFailByCancel)
                    {
                        callback(PackDownLoadState.CANCEL, regionName);
                    }
                    else
                    {
                        callback(PackDownLoadState.FAIL, regionName);
                    }
                }
            }
        };

        //直接使用index迭代，便于可靠的取消
        for (int i = 0; i < assets.Count; i++)
        {
            AssetBase cell = assets[i];        
            if (cell != null)
            {
                if (cell.IsDownloaded)
                {
                    finsihFun(cell);
                    continue;
                }
    
                // The shared handler becomes each asset's finish callback and replaces any earlier
                // callback that asset held.
                cell.DownLoad(null, finsihFun, isAddFront);
            }
        }
    }

    /// <summary>
    /// Uses the same counting as DownLoadRegionFiles, but records the cancel case in an error code
    /// and reports no region name.
    /// </summary>
    public void DownLoadLoseFiles(List<AssetBase> assets, Action<PackDownLoadState> callback, bool isAddFront)
    {
        int totalCount = assets.Count;
        int failCount = 0;
        int finishCount = 0;
        DownLoadManager.ErrorCode errorCode = DownLoadManager.ErrorCode.OK;
        System.Action<AssetBase> finsihFun = delegate(AssetBase asset)
        {
            if (asset.IsPaused)
            {
                return;
            }
            finishCount++;
            if (!asset.IsDownloaded)
            {
                if (asset.ErrorCode == DownLoadManager.ErrorCode.Canceled)
                {
                    errorCode = DownLoadManager.ErrorCode.Canceled;
                }
                failCount++;
            }
            if (finishCount >= totalCount)
            {
                if (failCount <= 0)
                {
                    callback(PackDownLoadState.SUCCEED);
                }
                else
                {
                    if (errorCode == DownLoadManager.ErrorCode.Canceled)
                    {
                        callback(PackDownLoadState.CANCEL);
                    }
                    else
                    {
                        callback(PackDownLoadState.FAIL);
                    }
                }
            }
        };
        //直接使用index迭代，便于可靠的取消
        for (int i = 0; i < assets.Count; i++)
        {
            AssetBase cell = assets[i];        
            if (cell != null)
            {
                if (cell.IsDownloaded)
                {
                    finsihFun(cell);
                    continue;
                }
                cell.DownLoad(null, finsihFun, isAddFront);
            }
        }
    }

    public void DownLoadLoseFiles(List<AssetBase> assets, Action<PackDownLoadState> callback)
    {
        // By default, missing files go to the front of the download queue.
        DownLoadLoseFiles(assets, callback, true);
    }

    public void CancelDownLoad(List<AssetBase> assets)
    {
        for (int i = 0; i < assets.Count; i++)
        {
            AssetBase cell = assets[i];
            if (cell != null)
            {
                // Cancels by asset name through DownLoadManager rather than calling each asset's
                // Cancel directly.
                SingletonDontDestoryUnity<DownLoadManager>.Instance.CancelDownload(cell.Name);
            }
        }
    }

    public long GetToTalSize(List<AssetBase> assets)
    {
        // Adds the int sizes into a long so that a large group cannot overflow the total.
        long totalSize = 0;
        for (int i = 0; i < assets.Count; i++)
        {
            AssetBase cell = assets[i];
            if (cell != null)
            {
                totalSize += cell.Size;
            }
        }
        return totalSize;
    }

    /// <summary>
    /// Returns a size-weighted sum, not a fraction; divide it by GetToTalSize to get a 0–1 value.
    /// For example, sizes 100 and 300 at progress 1 and 0.5 give 250, and 250 / 400 = 0.625.
    /// </summary>
    public float GetToTalProgress(List<AssetBase> assets)
    {
        float progress = 0f;
        for (int i = 0; i < assets.Count; i++)
        {
            AssetBase cell = assets[i];
            if (cell != null)
            {
                progress += cell.Size * cell.Progress;
            }
        }
        return progress;
    }

    /// <summary>
    /// Checks only the package for the currently used weapon; the list is empty when that package
    /// is already loaded or downloaded.
    /// </summary>
    public List<AssetBase> DownLoadFileCheck()
    {
        List<AssetBase> assets = new List<AssetBase>();
        string weaponId = PlayerDataManager.GetCurrentUseWeapon();
        WeaponTableData weaponData = DataManager.GetWeaponTableData(weaponId);
        string weaponpacketname = weaponData.CurrentData.weaponName;

        if (!IsCanLoadAsset(weaponpacketname))
        {
            assets.Add(GetAsset(weaponpacketname));
        }
        return assets;
    }

    public void ProcessAssetFile(string mainFileFullName)
    {
        RebuildAssetFile(DataReader.LoadMainFileData(mainFileFullName));
    }

    /// <summary>
    /// Clears the read-only bit first, because File.Delete refuses read-only files.
    /// </summary>
    public void DeleteLocalFile(string path)
    {
        if (File.Exists(path))
        {
            FileAttributes fileAttributes = File.GetAttributes(path);
            if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                fileAttributes &= (~FileAttributes.ReadOnly);
                File.SetAttributes(path, fileAttributes);
            }
            File.Delete(path);
        }
    }
    /// <summary>
    /// Drops the extension, then anything up to the last backslash, which matters where backslash
    /// is not a path separator; for example, "a\\b.bundle" becomes "b".
    /// </summary>
    public string GetName(string fileName)
    {
        fileName = Path.GetFileNameWithoutExtension(fileName);
        int num = fileName.LastIndexOf('\\');
        if (num != -1)
        {
            fileName = fileName.Substring(num + 1);
        }
        return fileName;
    }

    /// <summary>
    /// A file is deleted when no asset has its name, or when that asset's LocalPath is a different
    /// path. For a BundleAsset, the path includes the four-digit version folder, so a copy under
    /// another version's folder is removed.
    /// </summary>
    public void ProcessFile(FileInfo fileInfo)
    {
        AssetBase asset = GetAsset(GetName(fileInfo.Name));
        if (asset == null)
        {
            DeleteLocalFile(fileInfo.FullName);
        }
        else if (asset.LocalPath.CompareTo(fileInfo.FullName) != 0)
        {
            DeleteLocalFile(fileInfo.FullName);
        }
    }
    /// <summary>
    /// Handles the files in a folder first, then recurses into each subfolder; folders themselves
    /// are never removed, even when left empty.
    /// </summary>
    public void DeleteNoUseFiles(string directory)
    {
        if (!Directory.Exists(directory))
        {
            return;
        }
        FileInfo[] files = new DirectoryInfo(directory).GetFiles();
        foreach (FileInfo fileInfo in files)
        {
            this.ProcessFile(fileInfo);
        }
        string[] dirs = Directory.GetDirectories(directory);
        foreach (string text in dirs)
        {
            this.DeleteNoUseFiles(text);
        }
    }

    public AssetBase GetAsset(string assetName, AssetsType type)
    {
        Dictionary<string, AssetBase> assetByName = GetAssetByName(type);
        AssetBase result = null;
        // An unknown name returns null; an unknown type also gets an empty dictionary created as a
        // side effect.
        if (!assetByName.TryGetValue(assetName, out result))
        {
            return null;
        }
        return result;
    }

    public AssetBase GetAsset(string assetName)
    {
        // If the same name exists in both types, the AssetBundles entry is the one returned.
        AssetBase asset = GetAsset(assetName,
            AssetsType.AssetBundles);
        if (asset == null)
        {
            asset = GetAsset(assetName, AssetsType.LocalAssets);
        }
        return asset;
    }

    /// <summary>
    /// An asset is ready if it is either already loaded or present on disk; unknown names are never
    /// ready.
    /// </summary>
    public bool IsCanLoadAsset(string assetName)
    {
        AssetBase asset = GetAsset(assetName);
        if (asset == null)
        {
            return false;
        }
        if (!asset.IsLoaded && !asset.IsDownloaded)
        {
            return false;
        }
        return true;
    }

    public void DestoryAysn(List<AssetBase> assets)
    {
        // Copying the list lets the caller change or clear its own list while the coroutine is
        // still running.
        List<AssetBase> copy = new List<AssetBase>(assets);
        StartCoroutine(DestoryMyList(copy));
    }

    IEnumerator DestoryMyList(List<AssetBase> assets)
    {
        // Waits one frame before starting, then unloads one asset per frame, so N assets take N +
        // 1 frames.
        yield return null;
        while (assets.Count > 0)
        {
            AssetBase asset = assets[0];
            assets.RemoveAt(0);
            // The region list may hold nulls for names missing from the catalogue.
            if (asset != null)
            {
                asset.UnLoad(true);
                Debug.Log(asset.RelativePath);
            }
            yield return null;
        }
        yield break;
    }

    public object LoadAsset(AssetBase asset, string assetName)
    {
        object result = null;
        if (asset != null)
        {
            // Bundle-type assets are loaded if needed and then asked for the named entry; other
            // types ignore assetName and return their whole loaded object.
            if (asset.AssetsType == AssetsType.AssetBundles)
            {
                BundleAsset bundle = asset as BundleAsset;
                if (bundle != null)
                {
                    if (!bundle.IsLoaded)
                    {
                        bundle.Load();
                    }
                    result = bundle.LoadAsset(assetName);
                }
                else
                {
                    Debug.LogError("Load bundle erro" + asset.Name);
                }
            }
            else
            {
                if (!asset.IsLoaded)
                {
                    asset.Load();
                }
                result = asset.LoadedObject;
            }
        }
        return result;
    }

    public object LoadAsset(string assetName)
    {
        // A name missing from the catalogue passes a null asset on, and the result is null.
        AssetBase asset = GetAsset(assetName);

        return LoadAsset(asset, assetName);
    }

    public void TestDeleteFile(string assetName)
    {
        // Goes through AssetBase.DeleteLocalFile, so KeepLocalFile still prevents the delete.
        AssetBase asset = this.GetAsset(assetName);
        if (asset != null)
        {
            asset.DeleteLocalFile();
        }
    }

}
