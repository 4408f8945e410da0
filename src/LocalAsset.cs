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
            return mObject as UnityEngine.Object;
        }
        set
        {
            mObject = value;
        }
    }
    private object mObject { get { return Object_0; } set { Object_0 = value; } }
    private string dFileName { get { return String_1; } }
    private string mAssetName { get { return String_0; } set { String_0 = value; } }
    private string dResourcePath { get { return String_3; } set { String_3 = value; } }
    private const string rLocalExtendName = string_0;

    public LocalAsset() : base()
    {

    }

    // A local pack ships with the game, so it is always there to load.
    public override bool Boolean_5 { get { return true; } }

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
        int index = dFileName.IndexOf('.');
        dResourcePath = index == -1 ? dFileName : dFileName.Substring(0, index);
        dResourcePath = dResourcePath.Replace('\\', '/');
    }

    /// <summary>
    /// 直接读入
    /// </summary>
    /// <returns></returns>
    public override bool Load()
    {
        
        if (dObj == null)
        {
            dObj = Resources.Load(dResourcePath);
        }
        
        return dObj != null;
    }

    /// <summary>
    /// 载入资源
    /// </summary>
    /// <returns>The asset.</returns>
    public override object LoadAsset(string asset)
    {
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
        if (string.IsNullOrEmpty(dFileName))
        {
            mAssetName = string.Empty;
            Debug.LogError("Name is Erro!!!!!");
            return;
        }
        mAssetName = Path.GetFileNameWithoutExtension(dFileName);
        int index = mAssetName.LastIndexOf('\\');
        if (index != -1)
        {
            mAssetName = mAssetName.Substring(index + 1);
        }
        if (mAssetName.Contains(rLocalExtendName))
        {
            mAssetName = mAssetName.Replace(rLocalExtendName, string.Empty);
        }
    }

    public override void Init()
    {
        GetName();
        GetPathName();
    }
}
