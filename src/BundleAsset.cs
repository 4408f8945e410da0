/*
 * An asset backed by a Unity AssetBundle file. Init derives the name from RelativePath and then
 * builds the remote URL, the download path and the local path. Load opens the bundle from
 * LocalPath and stores it as the loaded object. A failed load or lookup deletes the local file, so
 * the asset no longer counts as downloaded.
 */
using System;
using System.IO;
using UnityEngine;
public class BundleAsset : AssetBase
{
    /// <summary>
    /// A typed view of LoadedObject; it is null when nothing is loaded or the loaded object is not
    /// an AssetBundle.
    /// </summary>
    public AssetBundle Bundle
    {
        get { return LoadedObject as AssetBundle; }
        set { LoadedObject = value; }
    }

    /// <summary>
    /// A bundle counts as downloaded only if its local file exists, no transfer is in flight and the
    /// last one did not fail (an MD5 or unpack error), so a partial or bad file does not count.
    /// Setting this property does nothing, because only the getter is overridden.
    /// </summary>
    public override bool IsDownloaded
    {
        get
        {
            return File.Exists(LocalPath) && !IsDownloading && ErrorCode == DownLoadManager.ErrorCode.OK;
        }
    }

    /// <summary>
    /// The URL uses VersionFolder, while the download path uses Version as four digits. For
    /// example, RelativePath "ui\\a.unity3d_zip" with Version 3 downloads to
    /// .../0003/ui/a.unity3d_zip and unpacks to .../0003/ui/a.unity3d. The ASSET_URL_HEAD
    /// environment variable, when set, replaces the URL head.
    /// </summary>
    public void GetPathName()
    {
        RelativePath = RelativePath.Replace('\\', '/');
        stringBuilder.Length = 0;
        stringBuilder.AppendFormat("{0}/{1}/{2}", AssetManager.RootFolder, AssetManager.VersionFolder, RelativePath);
        Url = (Environment.GetEnvironmentVariable("ASSET_URL_HEAD") ?? DownLoadManager.rUrlHead) + stringBuilder.ToString();
        Url = Url.Replace(Path.DirectorySeparatorChar, '/');

        stringBuilder.Length = 0;
        stringBuilder.AppendFormat("{0}/{1}/{2}", AssetManager.RootFolder, Version.ToString("D4"), RelativePath);
        DownloadPath = Path.Combine(Application.persistentDataPath, stringBuilder.ToString());

        stringBuilder = stringBuilder.Replace(ZipSuffix, string.Empty);
        LocalPath = Path.Combine(Application.persistentDataPath, stringBuilder.ToString());
        LocalPath = LocalPath.Replace('/', Path.DirectorySeparatorChar);
        // In debug mode the local path points into the project's data folder, with "Assets" and
        // the zip marker removed from the relative path.
        if (AssetManager.DebugMode)
        {
            string text = RelativePath;
            text = text.Replace(ZipSuffix, string.Empty);
            text = text.Replace("Assets", string.Empty);
            LocalPath = Application.dataPath + text;
        }
        this.Uri = new Uri(LocalPath);
    }

    public override object LoadAsset()
    {
        return this.Bundle.Load(Name);
    }

    public override object LoadAsset(string assetName)
    {
        object obj = null;
        try
        {
            // A bundle that is not loaded makes this throw NullReferenceException; that case
            // deletes the local file and returns null.
            obj = this.Bundle.Load(assetName);
        }
        catch (NullReferenceException)
        {
           Debug.Log(assetName + "asset May be some erro,need delete file");
            DeleteLocalFile();
            return null;
        }
        return obj;
    }

    public override bool Load()
    {
        if (this.IsLoaded)
        {
            return true;
        }

        try
        {
            // Any exception while opening the file deletes it; a null result without an exception
            // still returns false.
            this.Bundle =AssetBundle.CreateFromFile(LocalPath);
        }
        catch (Exception)
        {
           Debug.Log(Name + "asset May be some erro,need delete file");
            DeleteLocalFile();
            return false;
        }

        return this.Bundle != null;
    }

    public override void UnLoad(bool unloadAllLoadedObjects)
    {
        AssetBundle assetBundle = this.Bundle;
        if (assetBundle != null)
        {
            // Clears both the bundle and LoadedObject so IsLoaded turns false, then asks Unity to
            // free unused assets.
            assetBundle.Unload(unloadAllLoadedObjects);
            UnityEngine.Object.Destroy(assetBundle);

            this.Bundle = null;
            LoadedObject = null;
            Resources.UnloadUnusedAssets();
        }
    }

    public void GetName()
    {
        if (string.IsNullOrEmpty(RelativePath))
        {
            Name = string.Empty;
            Debug.LogError("Name is Erro!!!!!");
            return;
        }
        // Removes the extension and any part before a backslash, then the zip marker, so the name
        // matches the unpacked file.
        Name = Path.GetFileNameWithoutExtension(RelativePath);
        int num = Name.LastIndexOf('\\');
        if (num != -1)
        {
            Name =Name.Substring(num + 1);
        }
        if (Name.Contains(ZipSuffix))
        {
            Name = Name.Replace(ZipSuffix, string.Empty);
        }  
    }

    public override void Init()
    {
        GetName();
        GetPathName();
    }
}
