/*
 * Keeps a pool of deactivated animals keyed by animal name, and builds new ones from loaded assets
 * when the pool has no match. DestroyAnimal hides an animal and puts it in the pool. The
 * CreateAnim overloads that take a Node first call RecyleDieAnimal, then reuse a pooled animal or
 * instantiate one through LoadAsset, ChangeAnimalTexture and ChangeAnimalHorn. Every asset loaded
 * on the way is recorded in loadedAssets or loadedTextures, so that Unload can release them and
 * empty the pool in one call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalFactroy : Singleton<AnimalFactroy>
{
    /// <summary>
    /// Pool of hidden animals keyed by AnimalData.AnimalName; DestroyAnimal adds to it and the
    /// node-taking CreateAnim overloads take from the front of each list.
    /// </summary>
    Dictionary<string, List<Animal>> diedAnimals = new Dictionary<string, List<Animal>> ();
    /// <summary>
    /// Model and horn assets passed out so far, each recorded once, so Unload can release all of
    /// them.
    /// </summary>
    List<AssetBase> loadedAssets = new List<AssetBase>();
    List<AssetBase> loadedTextures = new List<AssetBase>();

    public void DestroyAllAnimal() {
        List<Animal> animals = ListedUnity<Animal>.List;
        for (int i = 0; i < animals.Count; i++)
        {
            DestroyAnimal(animals[i]);
        }
    }

    public void DestroyAnimal(Animal animal) {
        DestroyAnimal(animal, true);
    }

    /// <summary>
    /// With posDown true, an animal that is not CloseRun is only sunk 100 units below its spot;
    /// otherwise, or for CloseRun, it is sent far below the scene at y = -80000. In both cases it
    /// ends up inactive and in the pool.
    /// </summary>
    public void DestroyAnimal(Animal animal, bool posDown) {
        string name = animal.AnimalData.AnimalName;
        List<Animal> animals = null;
        if (diedAnimals.TryGetValue(name, out animals) )
        {
            // The Contains check keeps an animal from entering its pool twice, which matters
            // because RecyleDieAnimal can hand the same dead animal over on more than one call.
            if (!animals.Contains(animal)) {
                animals.Add(animal);
            }
        }
        else {
            animals = new List<Animal>();
            animals.Add(animal);
            diedAnimals.Add(name, animals);
        }

        InfraredManager infraredManager = animal.GetComponent<InfraredManager>();
        if (infraredManager != null) {
            infraredManager.SetInfrared(false);
        }

        SingletonUnity<ViewManager>.Instance.RemoveDieShadow(animal);
        // Marking it dead also makes RecyleDieAnimal see it as a candidate again later, but the
        // Contains check above keeps the pool from growing.
        animal.IsAlive = false;
        animal.isStartLastShow = true;
        if (animal.AnimalData.animalType != FightCategory.AnimalType.CloseRun && posDown) {
            animal.gameObject.transform.position += Vector3.down * 100;
        }
        else {
            animal.gameObject.transform.position = new Vector3(0, -80000, 0);
        }
        animal.gameObject.active = false;
    }

    /// <summary>
    /// Returns a fresh instance of the named prefab, or null when AssetManager has no asset of that
    /// name; the asset is loaded on first use and kept in loadedAssets until Unload.
    /// </summary>
    public GameObject LoadAsset(string name) {
        AssetBase asset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(name);
        if (asset != null) {
            if (!loadedAssets.Contains(asset)) {
                loadedAssets.Add(asset);
            } 
            if (!asset.IsLoaded) {
                asset.Load();
            }
            GameObject newObj = asset.LoadAsset(name) as GameObject;
            // Instantiate makes a copy, so every call creates a new scene object, and the loaded
            // prefab itself stays unchanged.
            return Object.Instantiate(newObj) as GameObject;
            
        }
        else {
            return null;
        }
    }



    /// <summary>
    /// Emptying the pool only drops the references; the pooled GameObjects themselves are not
    /// destroyed here.
    /// </summary>
    public void Unload() {
        diedAnimals.Clear();
        for (int i = 0; i < loadedAssets.Count; i++) {
            //卸载模型
            if (loadedAssets[i] != null) {
                loadedAssets[i].UnLoad(true);
            }
            
        }
        loadedAssets.Clear();
        UnloadTexture();
    }

    /// <summary>
    /// Always builds a new instance without looking at the pool or placing it on a node; returns
    /// null only for null data.
    /// </summary>
    public Animal CreateAnim(AnimalData  animalData) {
        if (animalData == null) {
            return null;
        }
        string resName = animalData.resName;
        GameObject go = LoadAsset(resName);
        ChangeAnimalTexture(go, animalData);
        ChangeAnimalHorn(go, animalData);
        return go.GetComponent<Animal>();
    }

    /// <summary>
    /// Skipped entirely on the Low performance level. Otherwise the texture asset is applied to the
    /// direct child named after resName, if that child exists.
    /// </summary>
    private void ChangeAnimalTexture(GameObject gameObject, AnimalData animalData) {
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() == PerformanceManager.PerformanceLevel.Low)
        {
            return;
        }

        if (!string.IsNullOrEmpty(animalData.texture)) {
            AssetBase asset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(animalData.texture);
            if (asset != null) {
                if (!loadedTextures.Contains(asset)) {
                    loadedTextures.Add(asset);
                }
                if (!asset.IsLoaded) {
                    asset.Load();
                }
                Texture bitMap = asset.LoadAsset(animalData.texture) as Texture;
                if (bitMap != null) {
                    Transform tranform = gameObject.transform.FindChild(animalData.resName);
                    if (tranform != null) {
                        Material mat = tranform.gameObject.renderer.material;
                        mat.mainTexture = bitMap;
                    }
                }
            }            
        }
    }

    public void UnloadTexture() {
        for (int i = 0; i < loadedTextures.Count; i++) {
            if (loadedTextures[i] != null) {
                loadedTextures[i].UnLoad(false);
            }
        }
        loadedTextures.Clear();
    }

    /// <summary>
    /// Object.Destroy only takes effect later in the frame, so each child is also detached from its
    /// parent. That drops childCount, and without it the loop would never end.
    /// </summary>
    private void DestroyChildren(Transform transform) {
        while (transform.childCount != 0) {
            Object.Destroy(transform.GetChild(0).gameObject);
            transform.GetChild(0).parent = null;
        }
    }

    /// <summary>
    /// Breadth-first search that starts with transformFind itself and matches any name containing
    /// the given text, not only equal names. It returns the shallowest match, or null when nothing
    /// matches.
    /// </summary>
    public Transform FindChild(Transform transformFind, string name) {
        List<Transform> transforms = new List<Transform>();
        transforms.Add(transformFind);
        Transform childFind = null;
        while (transforms.Count != 0) {
            Transform current = transforms[0];
            transforms.RemoveAt(0);
            if (current.gameObject.name.Contains(name)) {
                childFind = current;
                break;
            }

            for (int i = 0; i < current.GetChildCount(); i++) {
                transforms.Add(current.GetChild(i));
            }
        }
        transforms.Clear();
        return childFind;
    }

    /// <summary>
    /// The horn slot is found as any descendant whose name contains resName + "_horn" and its old
    /// children are cleared. A hornType containing "null" leaves the slot empty; any other value
    /// puts a new horn instance in it with zero local position and rotation and unit scale.
    /// </summary>
    private void ChangeAnimalHorn(GameObject gameObject, AnimalData animalData) {
        if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() == PerformanceManager.PerformanceLevel.Low)
        {
            return;
        }

        if (!string.IsNullOrEmpty(animalData.hornType)) {
            Transform tranform = FindChild(gameObject.transform,animalData.resName + "_horn");
            if (tranform != null) {
                DestroyChildren(tranform);
                if (!animalData.hornType.Contains("null"))
                {
                    AssetBase asset = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(animalData.hornType);
                    if (asset != null)
                    {
                        if (!loadedAssets.Contains(asset))
                        {
                            loadedAssets.Add(asset);
                        }
                        if (!asset.IsLoaded)
                        {
                            asset.Load();
                        }
                        GameObject bodyObj = LoadAsset(animalData.hornType);
                        bodyObj.transform.parent = tranform;
                        bodyObj.transform.localPosition = Vector3.zero;
                        bodyObj.transform.localEulerAngles = Vector3.zero;
                        bodyObj.transform.localScale = Vector3.one;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pools every dead animal whose DeathTime is more than 5 seconds ago. For example, with
    /// Time.time at 20, an animal that died at 14.5 is pooled and one that died at 16 is not.
    /// </summary>
    public void RecyleDieAnimal() {
        List<Animal> animals = ListedUnity<Animal>.List;
        for (int i = 0; i < animals.Count; i++) {
            if (!animals[i].IsAlive && Time.time - animals[i].DeathTime > 5f) {
                DestroyAnimal(animals[i]);
            }
        }
    }

    public void RecyleLiveTimeLongestAnimal() {
        List<Animal> animals = ListedUnity<Animal>.List;
        Animal animalLongestLiveTime = null;
        // Starting at 5 means only animals older than 5 seconds can be chosen. For example, with
        // ages 3, 7 and 12 the animal aged 12 is pooled; with ages 2 and 4 nothing is.
        float maxLiveTime = 5f;
        for (int i = 0; i < animals.Count; i++)
        {
            if(Time.time - animals[i].SpawnTime > maxLiveTime){
                maxLiveTime = Time.time - animals[i].SpawnTime;
                animalLongestLiveTime = animals[i];
            }
        }
        if (animalLongestLiveTime != null) {
            DestroyAnimal(animalLongestLiveTime);
        }
    }

    public Animal CreateAnim(AnimalData animalData, Node node, int index, int maxAnimal) {
        List<Animal> animals = ListedUnity<Animal>.List;
        bool canCreate = true;
        // The limit only blocks making new instances: a pooled animal of the same name is still
        // reused when the count is at or over maxAnimal. For example, with maxAnimal 10 and 10
        // listed animals, the call returns null only if the pool has nothing to give.
        if (animals != null && animals.Count >= maxAnimal) {
            canCreate = false;
        }

        if (animalData == null) {
            return null;
        }

        List<Animal> animalList = null;
        Animal animal = null;
        RecyleDieAnimal();
        if (diedAnimals.TryGetValue(animalData.AnimalName, out animalList))
        {
            if (animalList != null)
            {
                int count = 0;
                int maxAnimalList = animalList.Count;
                // Takes entries off the front of the list until one is not null, trying at most as
                // many as the list held at the start, so null entries are thrown away along the
                // way.
                while (count++ < maxAnimalList)
                {
                    animal = animalList[0];
                    animalList.RemoveAt(0);                  
                    if (animal != null) {                        
                        break;
                    }
                }
                if (animal != null)
                {
                    animal.Recycle();
                }
            }

        }
        if (animal == null) {
            if (!canCreate) {
                return null;
            }
            
            string resName = animalData.resName;
            GameObject go = LoadAsset(resName);
            ChangeAnimalTexture(go, animalData);
            ChangeAnimalHorn(go, animalData);
            animal = go.GetComponent<Animal>();            
        }
        // Pooled and new animals both get their data, node and region index here, so a reused
        // animal does not keep its old settings.
        animal.SetAnimalData(animalData);
        animal.SetPlace(node);
        animal.RegionIndex = index;
        return animal;
    }




    /// <summary>
    /// Works like the overload above, but with no cap on the number of animals: when the pool has
    /// no match, a new one is always instantiated.
    /// </summary>
    public Animal CreateAnim(AnimalData animalData, Node node, int index)
    {
        if (animalData == null)
        {
            return null;
        }
        List<Animal> animalList = null;
        Animal animal = null;
        RecyleDieAnimal();
        if (diedAnimals.TryGetValue(animalData.AnimalName, out animalList))
        {
            if (animalList != null) {
                int count = 0;
                int maxAnimalList = animalList.Count;
                while (count++ < maxAnimalList)
                {
                    animal = animalList[0];
                    animalList.RemoveAt(0);
                    if (animal != null)
                    {
                        break;
                    }
                }
                if (animal != null) {
                    animal.Recycle();
                }

            }

        }
        if (animal == null)
        {   
            string resName = animalData.resName;
            GameObject go = LoadAsset(resName);
            ChangeAnimalTexture(go, animalData);
            ChangeAnimalHorn(go, animalData);
            animal = go.GetComponent<Animal>();
        }
        animal.SetAnimalData(animalData);
        animal.SetPlace(node);
        animal.RegionIndex = index;
        return animal;
    }

    public Animal CreateAnim(AnimalData animalData, Node node)
    {
        return CreateAnim(animalData, node, 0);
    }
}
