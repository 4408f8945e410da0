using System;
using System.IO;
using UnityEngine;
public class BundleAsset : AssetBase
{
    public AssetBundle AssetBundle_0
    {
        get { return Object_0 as AssetBundle; }
        set { Object_0 = value; }
    }

    /// <summary>
    /// A bundle counts as downloaded only if its local file exists, no transfer is in flight and the
    /// last one did not fail (an MD5 or unpack error), so a partial or bad file does not count.
    /// Setting this property does nothing, because only the getter is overridden.
    /// </summary>
    public override bool Boolean_5
    {
        get
        {
            return File.Exists(String_3) && !Boolean_6 && ErrorCode_0 == DownLoadManager.ErrorCode.OK;
        }
    }

    /// <summary>
    /// The URL uses the fixed version folder, while the download path uses the pack's own
    /// four-digit version folder. For example, version 7 becomes "0007". The local path is the
    /// download path with "_zip" removed. In debug mode the local path points under the project's
    /// data folder instead.
    /// </summary>
    public void GetPathName()
    {
        String_1 = String_1.Replace('\\', '/');
        stringBuilder_0.Length = 0;
        stringBuilder_0.AppendFormat("{0}/{1}/{2}", AssetManager.string_3, AssetManager.string_2, String_1);
        String_5 = (Environment.GetEnvironmentVariable("ASSET_URL_HEAD") ?? DownLoadManager.rUrlHead) + stringBuilder_0.ToString();
        String_5 = String_5.Replace(Path.DirectorySeparatorChar, '/');

        stringBuilder_0.Length = 0;
        stringBuilder_0.AppendFormat("{0}/{1}/{2}", AssetManager.string_3, Int32_0.ToString("D4"), String_1);
        String_4 = Path.Combine(Application.persistentDataPath, stringBuilder_0.ToString());

        // Replace changes the shared builder in place; here it rewrites the download path's text
        // to give the local path.
        stringBuilder_0 = stringBuilder_0.Replace(string_0, string.Empty);
        String_3 = Path.Combine(Application.persistentDataPath, stringBuilder_0.ToString());
        String_3 = String_3.Replace('/', Path.DirectorySeparatorChar);
        if (AssetManager.bool_0)
        {
            string text = String_1;
            text = text.Replace(string_0, string.Empty);
            text = text.Replace("Assets", string.Empty);
            String_3 = Application.dataPath + text;
        }
        this.Uri_0 = new Uri(String_3);
    }

    public override object LoadAsset()
    {
        return this.AssetBundle_0.Load(String_0);
    }

    public override object LoadAsset(string assetName)
    {
        object obj = null;
        try
        {
            obj = this.AssetBundle_0.Load(assetName);
        }
        catch (NullReferenceException)
        {
           // A null bundle surfaces as NullReferenceException, which is taken to mean the local
           // file is bad, so the file is deleted.
           Debug.Log(assetName + "asset May be some erro,need delete file");
            DeleteLocalFile();
            return null;
        }
        return obj;
    }

    public override bool Load()
    {
        if (this.Boolean_4)
        {
            return true;
        }

        try
        {
            this.AssetBundle_0 =AssetBundle.CreateFromFile(String_3);
        }
        catch (Exception)
        {
           Debug.Log(String_0 + "asset May be some erro,need delete file");
            DeleteLocalFile();
            return false;
        }

        // Fails when the bundle could not be created from the file.
        return this.AssetBundle_0 != null;
    }

    public override void UnLoad(bool unloadAllLoadedObjects)
    {
        AssetBundle assetBundle = this.AssetBundle_0;
        if (assetBundle != null)
        {
            assetBundle.Unload(unloadAllLoadedObjects);
            UnityEngine.Object.Destroy(assetBundle);

            this.AssetBundle_0 = null;
            Object_0 = null;
            Resources.UnloadUnusedAssets();
        }
    }

    public void GetName()
    {
        if (string.IsNullOrEmpty(String_1))
        {
            String_0 = string.Empty;
            Debug.LogError("Name is Erro!!!!!");
            return;
        }
        String_0 = Path.GetFileNameWithoutExtension(String_1);
        int num = String_0.LastIndexOf('\\');
        if (num != -1)
        {
            String_0 =String_0.Substring(num + 1);
        }
        if (String_0.Contains(string_0))
        {
            String_0 = String_0.Replace(string_0, string.Empty);
        }  
    }

    /// <summary>
    /// The name must be set before the paths, because the paths are built from the relative path
    /// that the name is also taken from.
    /// </summary>
    public override void Init()
    {
        GetName();
        GetPathName();
    }
}
