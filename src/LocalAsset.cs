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

    public LocalAsset() : base()
    {

    }

    public override bool CanRemove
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
        dResourcePath = dFileName.Substring(0, dFileName.IndexOf('.'));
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
