/*
 * Loads weapon prefabs from asset bundles obtained through AssetManager and keeps a list of the
 * bundles it has loaded. LoadAsset adds each new bundle to that list and flushes the whole list
 * once it has grown past PlayerDataManager.MaxLoadedWeaponBundles. The Unload overloads release
 * the listed bundles and empty the list. Unload(string) keeps the named bundle's objects and
 * remembers that bundle as currentAsset, and a later UnloadCurrentUse releases it.
 */
using System.Collections.Generic;
using UnityEngine;


//武器工厂
public class WeaponFactroy : Singleton<WeaponFactroy>
{
    private AssetBase currentAsset;
    private List<AssetBase> loadedAssets = new List<AssetBase>();

    public GameObject LoadAsset(string assetName)
    {
        AssetBase asset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(assetName);
        if (asset != null)
        {
            if (!loadedAssets.Contains(asset))
            {
                // The flush happens before adding, and only when the count exceeds the limit. With
                // a limit of 3 the list can reach 4 entries, and the fifth new bundle unloads
                // those 4 first.
                if (loadedAssets.Count > PlayerDataManager.MaxLoadedWeaponBundles)
                {
                    while (loadedAssets.Count > 0)
                    {
                        AssetBase assetBase = loadedAssets[0];
                        loadedAssets.RemoveAt(0);
                        assetBase.UnLoad(true);
                    }
                }
                loadedAssets.Add(asset);
                if (!asset.IsLoaded)
                {
                    asset.Load();
                }
            }
            return asset.LoadAsset(assetName) as GameObject;
        }
        return null;
    }
    public void Unload(string assetName)
    {
        for (int i = 0; i < loadedAssets.Count; i++)
        {
            if (loadedAssets[i] != null)
            {
                // Every bundle except the named one is unloaded with its objects; the named one
                // keeps its objects and stays reachable through currentAsset.
                if (loadedAssets[i].Name != assetName)
                {
                    loadedAssets[i].UnLoad(true);
                }
                else
                {
                    loadedAssets[i].UnLoad(false);
                    currentAsset = loadedAssets[i];
                }
            }
        }
        loadedAssets.Clear();
        Resources.UnloadUnusedAssets();
    }

    public void UnloadCurrentUse()
    {
        if (currentAsset != null)
            currentAsset.UnLoad(true);
    }

    public void Unload(bool unloadAllLoadedObjects)
    {
        for (int i = 0; i < loadedAssets.Count; i++)
        {
            if (loadedAssets[i] != null)
            {
                loadedAssets[i].UnLoad(unloadAllLoadedObjects);
            }
        }
        loadedAssets.Clear();
    }
}
