/*
 * Represents an asset that ships in the game's Resources folder and is loaded with Resources.Load
 * instead of downloaded. Init derives Name and LocalPath from RelativePath. Load caches the object
 * in LoadedObject through dObj. Both LoadAsset overloads return that cached object, and UnLoad
 * drops it and asks Unity to free unused assets.
 */
using System;
using System.IO;
using UnityEngine;

public class LocalAsset : AssetBase
{
    //资源对象
    public UnityEngine.Object dObj
    {
        get
        {
            return LoadedObject as UnityEngine.Object;
        }
        set
        {
            LoadedObject = value;
        }
    }

    public LocalAsset() : base()
    {

    }

    // A local pack ships with the game, so it is always there to load.
    public override bool IsDownloaded { get { return true; } }

    public bool CanRemove
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// 取得路径名字
    /// </summary>
    public void GetPathName()
    {
        // Cuts at the first dot anywhere in the path, so "ui\\Main.prefab" becomes "ui/Main", but
        // a dot in a folder name cuts there too.
        int index = RelativePath.IndexOf('.');
        LocalPath = index == -1 ? RelativePath : RelativePath.Substring(0, index);
        LocalPath = LocalPath.Replace('\\', '/');
    }

    /// <summary>
    /// 直接读入
    /// </summary>
    /// <returns></returns>
    public override bool Load()
    {
        
        // Loads only once. It returns false when Resources has nothing at LocalPath.
        if (dObj == null)
        {
            dObj = Resources.Load(LocalPath);
        }
        
        return dObj != null;
    }

    /// <summary>
    /// 载入资源
    /// </summary>
    /// <returns>The asset.</returns>
    public override object LoadAsset(string asset)
    {
        // The asset name is not used; the single loaded object is returned.
        return dObj;
    }

    public override object LoadAsset()
    {
        return dObj;
    }

    public override void UnLoad(bool unLoadAssets)
    {
        dObj = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 取得名字
    /// </summary>
    public void GetName()
    {
        // An empty path gives an empty Name and logs an error. For example, "dir\\hero.prefab"
        // yields "hero". The backslash step covers platforms where Path does not treat '\\' as a
        // separator. ZipSuffix is then removed wherever it occurs in the name.
        if (string.IsNullOrEmpty(RelativePath))
        {
            Name = string.Empty;
            Debug.LogError("Name is Erro!!!!!");
            return;
        }
        Name = Path.GetFileNameWithoutExtension(RelativePath);
        int index = Name.LastIndexOf('\\');
        if (index != -1)
        {
            Name = Name.Substring(index + 1);
        }
        if (Name.Contains(ZipSuffix))
        {
            Name = Name.Replace(ZipSuffix, string.Empty);
        }
    }

    public override void Init()
    {
        // Both steps read only RelativePath, so either can run first.
        GetName();
        GetPathName();
    }
}
