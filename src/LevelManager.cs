/*
 * Runs one hunting level: it picks the mission to play, spawns animals onto scene nodes, records
 * the hits and kills reported through Messager events, decides win or loss, and turns the result
 * into a coin reward. LevelMode missions are served in order from the player's saved progress.
 * Other modes use a static per-region cache of three picks: two random-mode missions and one
 * special or challenge mission, rerolled slot by slot after play. StartLevel needs LevelData set
 * first; Update then counts down the level clock and a delayed-result timer that raises
 * Messager.OnLevelEnd. Kill and exit events go through GetLevelState, and GetReward sums level,
 * weapon-quality and organ bonuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager {
    public static string[] CreateLevelName = { "A_Level_1", "A_Level_4", "Obj_A_Rand_2" };
    public static int createLevelIndex = 0;
    /// <summary>
    /// Static cache keyed by region name and shared by every LevelManager. Each list holds three
    /// entries: slots 0 and 1 are random-mode missions, and slot 2 is a special-mode or
    /// challenge-mode mission. UpdateRandomMission fills it and rerolls it.
    /// </summary>
    public static Dictionary<string, List<LevelData>> dictionary = new Dictionary<string, List<LevelData>>();
    private const int addMinRandLevel = 20;
    private const int baseMinRandLevel = 15;
    /// <summary>
    /// Percent chance, tested as Random.Range(0, 100) &lt; 50, that slot 2 is drawn from the
    /// SpecialMode list; results 50..99 draw from ChallengeMode instead.
    /// </summary>
    private const int challengeModeRate=50;
    /// <summary>
    /// SUCCESS is an alias of Won, so both have the value 0. Lost follows with 1, then Playing 2
    /// and Quit 3.
    /// </summary>
    public enum LevelState {
        Won,
        SUCCESS = Won,
        Lost,
        Playing,
        Quit
    }
    /// <summary>
    /// Spawn-count table: the row is the performance level cast to int and the column is the animal
    /// level index. Both must be 0..3, because the table is 4 by 4.
    /// </summary>
    private static readonly int[,] spwanArray = new int[,] { { 0, 1, 2, 3 }, { 0, 2, 3, 5 }, { 0, 3, 5, 6 }, { 0, 4, 6, 8 } };
    private float float_1 = 0f;
    private bool needAttack = false;
    /// <summary>
    /// Must be assigned before StartLevel, the spawn methods, Update or any goal check, since all
    /// of them read it without a null test.
    /// </summary>
    private LevelData levelData = null;
    public LevelState CurrentLeveState = LevelState.Playing;
	

    /// <summary>
    /// Set when the final kill camera starts. While it is true, OnLevelTimeEnd returns early, so a
    /// timeout cannot overturn a win that is already being shown.
    /// </summary>
    private bool notifyLevelEnd = false;

    private float levelTime = 0;
    private float levelProcess = 0;
    private int hitCount = 0;
    private string regionName;
    /// <summary>
    /// 需要统计的击杀数据
    /// </summary>
    private List<AllShotInfo> allKilled = new List<AllShotInfo>();
    /// <summary>
    /// Snapshot of one hit: the last shot info, whether health had reached zero at that moment, and
    /// the animal's data. Goal counting and organ rewards read these later.
    /// </summary>
    public class AllShotInfo
    {
        public Animal.ShotInfo shotInfo=null;
        public bool isKill=false;
        public AnimalData animalData = null;
        public AllShotInfo()
        {
        }
        public AllShotInfo(Animal animal)
        {
            this.shotInfo = animal.GetLastShotInfo(false);
            this.isKill = animal.Health <= 0.0f;
            this.animalData = animal.AnimalData;
        }
    }
    /// <summary>
    /// Seconds left until the level result is announced. A value of -1 or any value at or below
    /// zero means no result is pending. Update decrements it and raises OnLevelEnd once when it
    /// crosses zero.
    /// </summary>
    private float levelResultTimeStamp = -1.0f;
    /// <summary>
    /// Share of the level experience paid per killed entry whose shot touched the brain, heart or
    /// lung. Example: with experience 100, a heart hit adds 4 and a lung hit adds 2.
    /// </summary>
    private float BrainRate = 0.04f;
    private float HeartRate = 0.04f;
    private float LungRate = 0.02f;
    private float fQuality=0f;
    private float fBrain=0f;
    private float fHeart=0f;
    private float fLung=0f;

    /// <summary>
    /// Spawn weight per node Level, used by the weighted node pick in RandomSpwanAnim. Node levels
    /// reaching that code must be 1..5, since level 0 nodes are filtered out and the array has six
    /// entries.
    /// </summary>
    public float[] scores = new float[] { 0, 10, 20, 30 ,30,10};
    private float curExpValue = 0;
    private WeaponData curWeaponData;
    /// <summary>
    /// Subscribes to static Messager events. The static events hold this instance, so OnDestroy
    /// must be called to stop the handlers firing for a finished level.
    /// </summary>
    public LevelManager() {
        Messager.onAnimalHit += onAnimalHit;
        Messager.onAnimalKilled += onAnimalKilled;
        Messager.onAnimalExited += onAnimalExited;
		Messager.evntLevelEnd+= EndLevel;
        Messager.evntLevelTimeEnd+= OnLevelTimeEnd;
    }
    
    public bool AttackCanStart {
        get { return needAttack; }
        set { needAttack = value; }
    }
    public LevelData LevelData {
        get { return levelData; }
        set { levelData = value; }
    }
    
    public string RegionName
    {
        get { return regionName; }
        set { regionName = value; }
    }

    public int HitCount
    {
        get { return hitCount; }
        set { hitCount = value; }
    }

    public float LevelTime {
        get { return levelTime; }
        set { levelTime = value; }
    }

    public float LevelProcess {
        get { return levelProcess; }
        set { levelProcess = value; }
    }
     

    public void OnDestroy() {
        Messager.onAnimalHit -= onAnimalHit;
        Messager.onAnimalKilled -= onAnimalKilled;
        Messager.onAnimalExited -= onAnimalExited;
		Messager.evntLevelEnd-=EndLevel;
        Messager.evntLevelTimeEnd-= OnLevelTimeEnd;
    }

    /// <summary>
    /// Returns 0 when DataManager has no list for the region and mode.
    /// </summary>
    public int GetCurrentLevelModeCount(string regionName,LevelData.MissionMode missionMode)
    {
        var missions = DataManager.GetLevelDataList(regionName, missionMode);
        return missions == null ? 0 : missions.Count ;
    }

    /// <summary>
    /// Always the first mission of the list. Returns null and logs an error when the list is
    /// missing or empty.
    /// </summary>
    public LevelData GetTutorialMission(string regionName,LevelData.MissionMode missionMode)
    {
        var missions = DataManager.GetLevelDataList(regionName, missionMode);
        if (missions != null&&missions.Count>0)
        {
            return missions[0];
        }
        Debug.LogError("eroo!!!");
        return null;
    }

    public LevelData GetRandomLevelData(string regionName,LevelData.MissionMode missionMode)
    {
        return GetRandomLevelData(regionName, missionMode, 0);
    }

	/// <summary>
	/// Maps the player's selected mission for the region onto a cache slot: selection 2 gives slot
	/// 0 and selection 3 gives slot 1. Any other selection returns null. The result comes from the
	/// overload with the last level's own mission mode.
	/// </summary>
	public LevelData GetRandomLevelData(LevelData lastLevel)
	{
        int index = 0;
        int lastMission = PlayerDataManager.GetCurrentSelectMission(lastLevel.RegionName);
        if (lastMission >= 2 && lastMission <= 3)
        {
            index = lastMission - 2;
            return GetRandomLevelData(lastLevel.RegionName, lastLevel.missionMode, index);
        }
        else
        {
            return null;
        }
	}

    /// <summary>
    /// In test mode this ignores the cache and walks the mode's list by saved progress, clamped to
    /// the last mission. The progress key is the region name joined with the enum name. Otherwise
    /// it reads the cached trio, building it on first use. Non-random modes always get slot 2,
    /// whatever index is passed.
    /// </summary>
    public LevelData GetRandomLevelData(string regionName,LevelData.MissionMode missionMode,int index)
    {
        var missions = DataManager.GetLevelDataList(regionName,missionMode );
        if(PlayerDataManager.testMode )
        {
            int regionLevelProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
            if (regionLevelProgress < missions.Count)
            {
                return missions[regionLevelProgress];
            }
            else
            {
                return missions[missions.Count - 1];
            }             
        }
        List<LevelData> nowLevelDataList;
        if (!dictionary.TryGetValue(regionName,out nowLevelDataList))
        {
            nowLevelDataList = UpdateRandomMission(regionName);
        }
       
        if (missionMode == LevelData.MissionMode.RandomMode)
        {
            // index must be 0 or 1. Any other request gets slot 2.
            return nowLevelDataList[index];
        }
        else
        {
            return nowLevelDataList[2];
        }
    }

    /// <summary>
    /// Builds a fresh trio and overwrites any cached one. It takes two random-mode missions, then
    /// one special or challenge mission at a 50/50 chance. Every candidate must have the player
    /// level within its randMinLevel..randMaxLevel. PickUp keeps the source order of the
    /// random-mode pair.
    /// </summary>
    public List<LevelData> UpdateRandomMission(string regionName)
    {
        List<LevelData> nowLevelDataList = new List<LevelData>();
        List<LevelData> ramdomdataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.RandomMode),PlayerDataManager.GetPlayerLevel());
        List<LevelData> specialdataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.SpecialMode),PlayerDataManager.GetPlayerLevel());
        List<LevelData> challengedataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.ChallengeMode), PlayerDataManager.GetPlayerLevel());
        nowLevelDataList.AddRange(PickUp(2,ramdomdataList));
        if (UnityEngine.Random.Range(0, 100) < challengeModeRate)
        {
            nowLevelDataList.AddRange(PickUp(1,specialdataList));
        }
        else
        {
            nowLevelDataList.AddRange(PickUp(1, challengedataList));
        }
        if (!dictionary.ContainsKey(regionName))
        {
            dictionary.Add(regionName, nowLevelDataList);
        }
        else
        {
            dictionary[regionName] = nowLevelDataList;
        }
        return nowLevelDataList;
    }

    /// <summary>
    /// Rerolls only the part of the cached trio the finished mission came from. If the region has
    /// no cache yet, a whole new trio is built and returned instead.
    /// </summary>
    public List<LevelData> UpdateRandomMission(string regionName, LevelData curData)
    {
        List<LevelData> nowLevelDataList = new List<LevelData>();
        List<LevelData> lastLevelDataList = null;
        if (!dictionary.TryGetValue(regionName, out lastLevelDataList))
        {
            Debug.LogError("Random Level Erro!!!!Player Level=" + PlayerDataManager.GetPlayerLevel());
            lastLevelDataList = UpdateRandomMission(regionName);
            return lastLevelDataList;
        }
        List<LevelData> ramdomdataList=null;
        // After a random mission only the slot just played is rerolled. The filter excludes
        // both current random missions, so the new one differs from both.
        if (curData.missionMode == LevelData.MissionMode.RandomMode)
        {
            // The played mission is matched to slot 0 by LevelName; anything else is treated as
            // slot 1.
            if (curData.LevelName == lastLevelDataList[0].LevelName)
            {
                ramdomdataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.RandomMode), PlayerDataManager.GetPlayerLevel(),lastLevelDataList[0],lastLevelDataList[1]);
                nowLevelDataList.Add(PickUp(1, ramdomdataList)[0]);
                nowLevelDataList.Add(lastLevelDataList[1]);               
            }
            else
            {
                nowLevelDataList.Add(lastLevelDataList[0]);
                ramdomdataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.RandomMode), PlayerDataManager.GetPlayerLevel(), lastLevelDataList[1], lastLevelDataList[0]);
                nowLevelDataList.Add(PickUp(1, ramdomdataList)[0]);      
            }
            nowLevelDataList.Add(lastLevelDataList[2]);
        }
        else
        {
            // A special or challenge mission was played, so both random slots are kept. Slot 2 is
            // redrawn from special or challenge at the same 50/50 chance, excluding only the
            // mission that was just in slot 2.
            nowLevelDataList.Add(lastLevelDataList[0]);
            nowLevelDataList.Add(lastLevelDataList[1]);
            if (UnityEngine.Random.Range(0, 100) < challengeModeRate)
            {
                ramdomdataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.SpecialMode), PlayerDataManager.GetPlayerLevel(), lastLevelDataList[2],null);
                nowLevelDataList.Add(PickUp(1, ramdomdataList)[0]);
            }
            else
            {
                ramdomdataList = FilterLevelData(DataManager.GetLevelDataList(regionName, LevelData.MissionMode.ChallengeMode), PlayerDataManager.GetPlayerLevel(), lastLevelDataList[2], null);
                nowLevelDataList.Add(PickUp(1, ramdomdataList)[0]);
            }
        }      
        // Assigns directly, because the early return above ensures the key already exists.
        dictionary[regionName] = nowLevelDataList;            
        return nowLevelDataList;
    }

    /// <summary>
    /// Keeps the order of the source list. The level bounds are inclusive: with randMinLevel 5 and
    /// randMaxLevel 10, player levels 5 and 10 both pass.
    /// </summary>
    public List<LevelData> FilterLevelData(List<LevelData> allLevelDataList,int PlayerLevel)
    {
        List<LevelData> nowLevelDataList = new List<LevelData>();
        for (int i = 0; i < allLevelDataList.Count;i++)
        {
            if (PlayerLevel >= allLevelDataList[i].randMinLevel && PlayerLevel <= allLevelDataList[i].randMaxLevel)
            {
                nowLevelDataList.Add(allLevelDataList[i]); 
            }
        }
        return nowLevelDataList;
    }
    /// <summary>
    /// Same level filter, and additionally drops entries whose LevelName equals that of d or d2.
    /// Either of them may be null to skip that exclusion.
    /// </summary>
    public List<LevelData> FilterLevelData(List<LevelData> allLevelDataList, int PlayerLevel,LevelData d,LevelData d2)
    {
        List<LevelData> nowLevelDataList = new List<LevelData>();
        for (int i = 0; i < allLevelDataList.Count;i++)
        {
            if (PlayerLevel >= allLevelDataList[i].randMinLevel && PlayerLevel <= allLevelDataList[i].randMaxLevel)
            {
                if (d != null && allLevelDataList[i].LevelName == d.LevelName)
                {
                    continue;
                }
                else if (d2 != null && allLevelDataList[i].LevelName == d2.LevelName)
                {
                    continue;
                }
                nowLevelDataList.Add(allLevelDataList[i]);
            }
        }
        return nowLevelDataList;
    }
    /// <summary>
    /// Selection sampling: each element is taken with probability (still needed)/(still unseen), so
    /// exactly numNeed elements come back in source order. Example: with 2 needed from 5, the first
    /// is taken when Range(0, 5) gives 0 or 1, a 2/5 chance. Once the unseen count equals the count
    /// still needed, every test passes. It returns null when there are too few elements, and also
    /// when numNeed is 0.
    /// </summary>
    public List<LevelData> PickUp(int numNeed,List<LevelData> AllData)
    {
        List<LevelData> nowLevelDataList = null;
        int total = AllData.Count;
        if (total < numNeed)
        {
            Debug.LogError("Random Level Erro!!!!");
            return null;
        }
        for (int i = 0; i < AllData.Count; i++)
        {
            if (UnityEngine.Random.Range(0, total) < numNeed)
            {
                if (nowLevelDataList == null)
                {
                    nowLevelDataList = new List<LevelData>();
                }
                nowLevelDataList.Add(AllData[i]);
                numNeed--;
            }
            total--;
        }
        return nowLevelDataList;
    }

    /// <summary>
    /// Fraction of the mode's missions already completed, clamped to 0..1. Example: progress 3 of
    /// 10 missions gives 0.3. It returns 1 when the region has no missions for that mode.
    /// </summary>
    public static float GetCurrentMissionProgress(string regionName,LevelData.MissionMode missionMode)
    {
             var missions = DataManager.GetLevelDataList(regionName, missionMode);
        if (missions != null && missions.Count > 0)
        {
            int regionLevelModeProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
            float totalCount = missions.Count;
            return Mathf.Clamp01(regionLevelModeProgress / totalCount);
        }
        return 1;
    }
    /// <summary>
    /// Always consults the LevelMode list of the finished mission's region, whatever mode was
    /// played. While LevelMode progress is short of the list length, it clears the mission
    /// selection and returns the next mission in order. After that it falls back to the cached
    /// random trio, chosen by the player's selected mission.
    /// </summary>
    public LevelData LevelDataGetCurrentMissionWon(LevelData curData)
    {
        string regionName = curData.RegionName;
        LevelData.MissionMode missionMode = LevelData.MissionMode.LevelMode;
        this.RegionName = regionName;
        var missions = DataManager.GetLevelDataList(regionName, LevelData.MissionMode.LevelMode);
        if (missions != null && missions.Count > 0)
        {
            int regionLevelModeProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
            if (regionLevelModeProgress < missions.Count)
            {
                PlayerDataManager.ClearSelectMission();
                return missions[regionLevelModeProgress];
            }
            else
            {
                return GetRandomLevelData(curData);
            }
        }
        Debug.LogError("eroo!!!");
        PlayerDataManager.ClearSelectMission();
        return null;
    }

    /// <summary>
    /// LevelMode returns the mission at the saved progress, or null once all are done. Other modes
    /// use sequential test-mode picks, or else the cache slot chosen by the selected mission
    /// through GetRandomLevelData(curData). It logs an error and returns null when the mode has no
    /// missions.
    /// </summary>
    public LevelData GetCurrentMissionByMode(LevelData curData)
    {
        string regionName = curData.RegionName;
        LevelData.MissionMode missionMode = curData.missionMode;

        this.RegionName = regionName;
        var missions = DataManager.GetLevelDataList(regionName, missionMode);
        if (missions != null && missions.Count > 0)
        {
            if (missionMode == LevelData.MissionMode.LevelMode)
            {
                int regionLevelModeProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
                if (regionLevelModeProgress < missions.Count)
                {
                    return missions[regionLevelModeProgress];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (PlayerDataManager.testMode)
                {
                    int regionLevelProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
                    if (regionLevelProgress < missions.Count)
                    {
                        return missions[regionLevelProgress];
                    }
                    else
                    {
                        return missions[missions.Count - 1];
                    }
                }
                return GetRandomLevelData(curData);
            }
        }
        Debug.LogError("eroo!!!");
        return null;
    }


    /// <summary>
    /// Same rules as the overload above, except that outside test mode the non-LevelMode branch
    /// always returns cache slot 0 for random mode, or slot 2 for other modes.
    /// </summary>
    public LevelData GetCurrentMissionByMode(string regionName,LevelData.MissionMode missionMode)
    {

        this.RegionName = regionName;
        var missions = DataManager.GetLevelDataList(regionName, missionMode);
        if (missions != null && missions.Count > 0)
        {
            if (missionMode == LevelData.MissionMode.LevelMode)
            {
                int regionLevelModeProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
                if (regionLevelModeProgress < missions.Count)
                {
                    return missions[regionLevelModeProgress];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                if (PlayerDataManager.testMode)
                {
                    int regionLevelProgress = PlayerDataManager.GetRegionLevelProgress(regionName + missionMode);
                    if (regionLevelProgress < missions.Count)
                    {
                        return missions[regionLevelProgress];
                    }
                    else
                    {
                        return missions[missions.Count - 1];
                    }
                }
                
              return  GetRandomLevelData(regionName, missionMode);                
            }
        }
        Debug.LogError("eroo!!!");
        return null;
    }

    public LevelData GetNextLevelData(LevelData curData)
    {
        return LevelDataGetCurrentMissionWon(curData);
       
    }

    /// <summary>
    /// Reads the spawn table row for the current device performance level.
    /// </summary>
    public int GetAnimalFillCount(int levelIndex) {
        int levelNum = (int)PerformanceManager.Instance.GetCurrentPerFormanceLevel();
        return spwanArray[levelNum, levelIndex];
    }

    /// <summary>
    /// Same table lookup, with the row passed in by the caller.
    /// </summary>
    public int GetAnimalFillCout(int levelNum,int levelIndex)
    {
        return spwanArray[levelNum, levelIndex];
    }

    /// <summary>
    /// Weighted draw over the level's random-animal list. Example: weights 1, 3 and 6 give a total
    /// of 10; a roll of 5.2 skips the first (5.2 ≥ 1, leaving 4.2), skips the second (4.2 ≥ 3,
    /// leaving 1.2), and picks the third. If rounding lets the roll pass every entry, the last one
    /// is used. With no list name, or no list found, it falls back to the level target.
    /// </summary>
    public AnimalData RandomAnimal() {
        string randomDataName = levelData.RandomAnimalDataName;
        string target = levelData.target;
        if (!string.IsNullOrEmpty(randomDataName)) {
            List<RandomAnimData> nowData = DataManager.GetRandomAnimDataList(randomDataName);
            if (nowData != null) {
                float totalWeight = 0;
                int i = 0;
                for (i = 0; i < nowData.Count; ++i) {
                    totalWeight += nowData[i].weight;
                }
                float randValue = UnityEngine.Random.value * totalWeight;
                for (i = 0; i < nowData.Count; ++i) {
                    if (randValue < nowData[i].weight) {
                        break;
                    }
                    randValue -= nowData[i].weight;
                }
                if (i == nowData.Count)
                    --i;
                target = nowData[i].animName;
            }
        }
        var an = DataManager.GetAnimData(target);
        return an;
    }

    /// <summary>
    /// Only nodes of that region whose levelState is InState qualify. It returns null rather than
    /// an empty array, which stops WaveSpwanAnim's loop before it starts.
    /// </summary>
    Node[] GetNodesLand(int index) {
        Node[] nodes = NodeManager.Instance.GetRegionIndexNodes(index);
        int i;
        List<Node> temp = new List<Node>();
        for(i=0;i<nodes.Length;i++) {
            if (nodes[i].levelState == Node.LevelState.InState) {
                temp.Add(nodes[i]);
            }
        }
        return temp.Count == 0 ? null : temp.ToArray();
    }



    /// <summary>
    /// Coroutine that spawns minSpwanCount target animals one by one onto land nodes, waiting 0.1
    /// to 0.2 seconds between spawns. Each spawn goes to a random node among those holding the
    /// fewest animals. It stops early when the factory returns null.
    /// </summary>
    public System.Collections.IEnumerator WaveSpwanAnim(int index) {
        int goal = levelData.goal;
        int minSpawnCount = levelData.minSpwanCount;
        int count = 0;
        int levelNum= GetAnimalFillCount(levelData.CurrentAnimalLevel);
        AnimalData target = DataManager.GetAnimData(levelData.target);
        Node[] nodeArray = GetNodesLand(index);
        List<Node> finalList = null;
        while (nodeArray != null && count < minSpawnCount) {
            finalList = GetLowestAnimalNodes(nodeArray, 1);
            Node node = finalList[UnityEngine.Random.Range(0, finalList.Count)];
            // Counts are re-read on every pass, so the spawns spread across nodes instead of
            // piling onto one.
            Animal anim=  AnimalFactroy.Instance.CreateAnim(target, node, index, levelNum);
            if (anim == null) {
                yield break;
            }
            count++;
            anim.SetAnimalData(target);
            anim.RegionIndex = index;
            anim.SetNode(node);
            UnityEngine.VectorXZ vectorXZ = node.GetRandomEmptyPosition(anim.Radius);
            anim.Position = vectorXZ.toVector3(0);
            anim.transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
            if (target.animalType == AnimalData.AnimalType.Deer) {                
                anim.InitGround();              
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
        }
    }

    /// <summary>
    /// Spawns the target in tiers: first onto the level's specific nodes (counted as the full
    /// goal), then onto nodes of PlaceNodeLevel, then onto any animal place nodes. Each later tier
    /// runs only while minSpwanCount is still unmet. Unlike SpwanAnim, it adds no random filler
    /// animals.
    /// </summary>
    public void MotionSpwanAnim(int index)
    {
        AnimalData target = DataManager.GetAnimData(levelData.target);
        int goal = levelData.goal;
        int minSpawnCount = levelData.minSpwanCount;
        int count = 0;

        Node[] specialNodes = levelData.GetSpecificNode(index);
        if (specialNodes != null)
        {
            RandomSpwanAnim(specialNodes, target, goal-count, index);
            count = goal;
        }
        if (count < minSpawnCount)
        {
            if (levelData.PlaceNodeLevel > -1)
            {
                Node[] nodLevelNodes = NodeManager.Instance.GetLevelNodes(index, levelData.PlaceNodeLevel);
                if (nodLevelNodes != null)
                {
                    RandomSpwanAnim(nodLevelNodes, target, minSpawnCount-count, index);
                    count = minSpawnCount;
                }
            }
        }
        if (count < minSpawnCount)
        {
            Node[] nodes = NodeManager.Instance.GetAnimPlaceNode(index);
            if (nodes != null)
            {
                RandomSpwanAnim(nodes, target, minSpawnCount - count, index);
                count = minSpawnCount; 
            }
        }
        InitAttack();
    }

    /// <summary>
    /// Same tiered spawning of the target as MotionSpwanAnim. It then tops up with RandomAnimal
    /// draws when the spawned count is below the spawn-table value for CurrentAnimalLevel, and
    /// finally works out whether any animal will attack.
    /// </summary>
    public void SpwanAnim(int index) {

        AnimalData target = DataManager.GetAnimData(levelData.target);
        int goal = levelData.goal;
        int minSpawnCount = levelData.minSpwanCount;
        int count = 0;

        Node[] specialNodes = levelData.GetSpecificNode(index);
        if (specialNodes != null) {
            RandomSpwanAnim(specialNodes, target, goal, index);
            count =goal;
        }
        if (count < minSpawnCount) {
            if (levelData.PlaceNodeLevel > -1) {
                Node[] nodLevelNodes = NodeManager.Instance.GetLevelNodes(index, levelData.PlaceNodeLevel);
                if (nodLevelNodes != null) {
                    RandomSpwanAnim(nodLevelNodes, target,minSpawnCount, index);
                    count =minSpawnCount;
                }
            }
        }
        if (count < minSpawnCount) {
            Node[] nodes = NodeManager.Instance.GetAnimPlaceNode(index);
            if (nodes != null) {
                RandomSpwanAnim(nodes, target, minSpawnCount - count, index);
                count = minSpawnCount;             
            }
        }
        int fillCount = GetAnimalFillCount(levelData.CurrentAnimalLevel);
        if (count < fillCount) {
            Node[] nodeArray = NodeManager.Instance.GetAnimPlaceNode(index);
            RandomSpwanAnim(nodeArray,RandomAnimal, fillCount - minSpawnCount, index);
        }
        InitAttack();
    }
    /// <summary>
    /// Motion modes never judge attacks. Other modes let every active animal decide whether it
    /// attacks, and set needAttack when any does. This branch never clears the flag; StartLevel
    /// resets it before spawning.
    /// </summary>
    private void InitAttack() {
        List<Animal> activeAnims = ListedUnity<Animal>.List;
        if (LevelData.gameMode == LevelData.GameMode.Motion_Hunt_Mode || LevelData.gameMode == LevelData.GameMode.Motion_Wave_Mode)
        {
            needAttack = false;
        }
        else
        {
            for (int i = 0; i < activeAnims.Count; i++)
            {
                activeAnims[i].InitAttackPlayer();
                if (activeAnims[i].AttackPlayer)
                {
                    needAttack = true;
                }
            }
        }
    }
    /// <summary>
    /// With interval 1 the test becomes count &lt; lowest + 1, so only the nodes tied at the
    /// minimum animal count are returned. Example: counts 2, 0, 0 and 1 return the two empty nodes.
    /// </summary>
    private List<Node> GetLowestAnimalNodes(Node[] nodeArray, int interval = 1) {
        int lowest = int.MaxValue;
        for (int i = 0; i < nodeArray.Length; i++) {
            int animalCount = nodeArray[i].GetAnimaCount();
            if (animalCount < lowest) {
                lowest = animalCount;
            }
        }
        List<Node> resultList = new List<Node>();
        for (int i = 0; i < nodeArray.Length; i++) {
            if (nodeArray[i].GetAnimaCount() < lowest + interval) {
                resultList.Add(nodeArray[i]);
            }
        }
        return resultList;
    }

    /// <summary>
    /// Same minimum-count filter, but it also skips nodes with Level 0 or below. It returns the
    /// summed scores weight of the kept nodes; the weight is 0 when none are kept.
    /// </summary>
    private float GetLowestAnimalNodes(Node[] nodeArray, int interval,out List<Node> resultList)
    {
        float fValue = 0;
        int lowest = int.MaxValue;
        for (int i = 0; i < nodeArray.Length; i++)
        {
            int animalCount = nodeArray[i].GetAnimaCount();
            if (animalCount < lowest)
            {
                lowest = animalCount;
            }
        }
        resultList = new List<Node>();
        fValue = 0; 
        for (int i = 0; i < nodeArray.Length; i++)
        {
            if (nodeArray[i].Level > 0 &&nodeArray[i].GetAnimaCount() < lowest + interval)
            {   
                 fValue +=   scores[(nodeArray[i].Level)];
                resultList.Add(nodeArray[i]);
            }
        }
        return fValue;
    }

    /// <summary>
    /// 从node中选出节点，分配动物聚类
    /// </summary>
    void RandomSpwanAnim(Node[] nodeArray, System.Func<AnimalData> createFunc, int count, int index)
    {

        List<Node> finalList=null;
        float interval = GetLowestAnimalNodes(nodeArray, 1, out finalList);
        int i = 0;
        // Level passed to the factory is never below the requested count.
        int levelNum = Mathf.Max(GetAnimalFillCount(LevelData.CurrentAnimalLevel), count);
        for (i = 0; i < count; i++)
        {
            float fRandomInterval = UnityEngine.Random.Range(0, interval);
            int j = 0;
            Node node= null;
            for (j = 0; j < finalList.Count; j++)
            {
                if (fRandomInterval < scores[(finalList[j].Level)])
                {
                    node= finalList[j];
                    break;
                }
                else
                {
                    if (j == finalList.Count - 1)
                    {
                        node = finalList[j];
                        break;
                    }
                    else
                    {
                        fRandomInterval -= scores[(finalList[j].Level)];
                    }
                }
                   
            }
            // Node stays null only when no candidate node exists. That spawn is skipped, but the
            // loop still uses up one of the count.
            if (node == null)
            {
                continue;
            }
            if (AnimalFactroy.Instance.CreateAnim(createFunc.Invoke(), node, index, levelNum) == null)
            {
                break;
            }
            // Candidates and total weight are rebuilt after each spawn, so the next pick sees the
            // updated animal counts.
            interval =GetLowestAnimalNodes(nodeArray, 1,out finalList);
        }
    }
    /// <summary>
    /// Same weighted spawning as the overload above, but every animal uses the one fixed AnimalData
    /// instead of a fresh factory call per spawn.
    /// </summary>
    void RandomSpwanAnim(Node[] nodeArray, AnimalData animalData, int count, int index) {
       
        List<Node> finalList = null;
        float interval =GetLowestAnimalNodes(nodeArray, 1,out finalList);
        int levelNum = Mathf.Max(GetAnimalFillCount(LevelData.CurrentAnimalLevel), count);
        int i = 0;
        for (i = 0; i < count; i++)
        {
            float fRandomInterval = UnityEngine.Random.Range(0, interval);
            int j = 0;
            Node node = null;
            for (j = 0; j < finalList.Count; j++)
            {
                if (fRandomInterval < scores[(finalList[j].Level)])
                {
                    node = finalList[j];
                    break;
                }
                else
                {
                    if (j == finalList.Count - 1)
                    {
                        node = finalList[j];
                        break;
                    }
                    else
                    {
                        fRandomInterval -= scores[(finalList[j].Level)];
                    }
                }

            }
            if (node == null)
            {
                continue;
            }
            if (AnimalFactroy.Instance.CreateAnim(animalData, node, index,levelNum) == null) {
                break;
            }
            interval = GetLowestAnimalNodes(nodeArray, 1, out finalList);
        }
    }

    /// <summary>
    /// Resets the per-level state, then loads the layout prefab named by LevelData, initialises the
    /// nodes and places the camera on the layout's CameraPath. Hunt mode spawns here; every other
    /// mode hands over to SpecialLevelManager. When IsUseAgain is true, earlier hits and the hit
    /// count carry over.
    /// </summary>
    public void StartLevel() {
        notifyLevelEnd = false;
        if (!PlayerDataManager.IsUseAgain()) {
            allKilled.Clear();        
            hitCount = 0;         
        }
        
        curWeaponData = GameManger.Instance.Player.mWeaponTableData.CurrentData;

        CurrentLeveState = LevelState.Playing;
        levelProcess = 0;
        levelResultTimeStamp = -1.0f;
        float_1 = 0;
        levelTime = levelData.levelTime;
        needAttack = false;
        GameObject levelRegionObj = GameObject.Instantiate(Resources.Load(levelData.layoutName)) as GameObject;
        NodeManager.Instance.InitNode();
       
        var CameraPath = levelRegionObj.GetComponentInChildren<CameraPath>();
        PlayerCamera.Instance.SetPathPosition(levelData.startPostion, CameraPath);
        if (levelData.gameMode == LevelData.GameMode.Hunt_Mode)
        {
            SpwanAnim(levelData.regionIndex);
        }
        else
        {
            SpecialLevelManager.Instance.SpecialLevelManagerInit(this);
        }

    }

    /// <summary>
    /// Both countdowns use frame time. The result timer raises OnLevelEnd once, on the frame it
    /// reaches zero. The level clock is clamped at zero and raises OnLevelTimeEnd unless the helper
    /// asks to hold time.
    /// </summary>
    public void Update() {
        if (levelResultTimeStamp > 0) {
            levelResultTimeStamp -= Time.deltaTime;
            if (levelResultTimeStamp <= 0) {
                Messager.OnLevelEnd(CurrentLeveState);
            }
        }
		
        if (levelTime > 0) {
            levelTime -= Time.deltaTime;
            if (levelTime < 0) {
                levelTime = 0;
               
                if (!GameHelperManager.Instance.NeedStopLevelTime())
                {
                    Messager.OnLevelTimeEnd();
                }
            }
        }
        // Progress is elapsed over total time, and it only ever grows. Example: 45 of 60 seconds
        // left gives 0.25.
        float progress = Mathf.Clamp01(1 - levelTime / LevelData.levelTime);
        if (levelProcess < progress) {
            levelProcess = progress;
        }
    }

	/// <summary>
	/// Handler for the level-end event; it removes the SpecialLevelManager object if one exists.
	/// </summary>
	public void EndLevel(LevelState state)
	{
		if (SpecialLevelManager.Instance)
			GameObject.Destroy(SpecialLevelManager.Instance.gameObject);
	}
    public bool isJudgeAttack() {
        // Attacks only matter in Hunt mode, and only when InitAttack found an attacking animal.
        return levelData.gameMode==LevelData.GameMode.Hunt_Mode ? needAttack : false;
    }
    public bool isNotifyLevelTimeEnd() {
        return !notifyLevelEnd;
    }
    /// <summary>
    /// When attacks are not judged, a level still playing at timeout is lost. The result is then
    /// scheduled at least 0.01 s away, so Update announces it on its next countdown. In every case
    /// all active animals receive Notify(0, null).
    /// </summary>
    public void OnLevelTimeEnd(object obj=null) {
        if (!isNotifyLevelTimeEnd())
        {
            return;
        }
        if(!isJudgeAttack())
        {
            if(CurrentLeveState==LevelState.Playing)
            {
                CurrentLeveState = LevelState.Lost;
            }
            // Keeps a countdown already pending; otherwise -1 is raised to 0.01 so that it fires.
            levelResultTimeStamp=Mathf.Max(0.01f, levelResultTimeStamp);
        }
        var activeAnims = ListedUnity<Animal>.List;
        for (int i = 0; i < activeAnims.Count; i++) {
            activeAnims[i].Notify(0, null);
        }       
    
    }

    /// <summary>
    /// An empty OrgameName means any body part counts toward the goal.
    /// </summary>
    public bool IsShotGoalPart(string partName) {
        if (string.IsNullOrEmpty(LevelData.OrgameName)) {
            return true;
        }
        return ContainsGoal(partName);       
    }

    /// <summary>
    /// The part must match OrgameName exactly, except that a Brain hit also counts when the goal
    /// part is Head. Comparison is case-sensitive.
    /// </summary>
    public bool ContainsGoal(string partName) {
        if (partName.CompareTo(LevelData.OrgameName) == 0) {
            return true;
        }
        if (LevelData.OrgameName == "Head" && partName == "Brain") {
            return true;
        }
        
        return false;
    }
    public void onAnimalHit(Animal anim, List<Animal.HitResult> results, bool isLastShow) {
        //每有一只动物被击中，就添加一下
        if (anim.IsAlive)
        {
            // A snapshot is recorded for each hit while the animal is alive; isKill reflects its
            // health at that moment.
            allKilled.Add(new AllShotInfo(anim));
        }
    }

    /// <summary>
    /// Counts recorded entries that are kills on a goal part of the target animal. A non-null
    /// addinfo is counted on a copy of the list, so a pending shot can be tested without storing
    /// it.
    /// </summary>
    public int GetGoalKills(AllShotInfo addinfo) {
        int goalkills = 0;
        List<AllShotInfo> tempInfo = allKilled;
        if (addinfo != null)
        {
            tempInfo = new List<AllShotInfo>();
            for (int i = 0; i < allKilled.Count; i++)
            {
                tempInfo .Add(allKilled[i]);
            }
            tempInfo.Add(addinfo);
        }
        for (int i = 0; i < (tempInfo).Count; i++)
        {
            if ((tempInfo)[i].isKill)
            {
                if (IsShotGoalPart((tempInfo)[i].shotInfo.bodyData.BodyName))
                {
                    if (!string.IsNullOrEmpty(LevelData.target) && LevelData.target == (tempInfo)[i].animalData.AnimalName)
                    {
                        goalkills++;
                    }
                }
            }
        }
        return goalkills;
    }

    /// <summary>
    /// The state is always updated, but the delay and the game-end notice apply only when no result
    /// countdown is running.
    /// </summary>
    public void SetLevelEnd(LevelState state,float last)
    {
        CurrentLeveState = state;
        if (levelResultTimeStamp <= 0)
        {
            levelResultTimeStamp = last;
            SetGameEnd();
        }
    }

    /// <summary>
    /// Refreshes hitCount from the recorded kills. The level is won once goal kills reach
    /// LevelData.goal. In Hunt mode it is lost when no other living animal remains. Otherwise the
    /// current state is returned unchanged.
    /// </summary>
    public LevelState isLevelEnd(Animal anim) {
        hitCount= GetGoalKills(null);
        if (hitCount>= this.levelData.goal) {
            return LevelState.Won;
        }
        if (levelData.gameMode == LevelData.GameMode.Hunt_Mode && isEmptyScence(anim)) {
            return LevelState.Lost;
        }
        return CurrentLeveState;
    }
    /// <summary>
    /// 这个函数会反复的检查是否结束
    /// 例子中 killed==count，自动是击杀动物的前count个
    /// 会多次调用，因为不知道击杀第几只时即是胜利
    /// </summary>
    /// <returns></returns>
    public bool isNeedStartLastCamera(AllShotInfo addinfo)
    {
        // Counts goal kills including the pending shot. When the goal is met, every animal is told
        // the game ended. The final camera is requested only when the level has an animation type
        // and performance is above Medium; that also sets notifyLevelEnd.
        int count = GetGoalKills(addinfo);
        if (count >= this.levelData.goal)
        {
            SetGameEnd();
            if (levelData.animType != LevelData.AnimType.None && PerformanceManager.Instance.GetCurrentPerFormanceLevel() > PerformanceManager.PerformanceLevel.Medium)
            {
                notifyLevelEnd = true;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 空场警告，动物跑光导致不能胜利
    /// </summary>
    /// <returns></returns>
    public bool isEmptyScence(Animal anim) {
        // The animal passed in is excluded, so an animal that is just leaving or dying does not
        // count as remaining.
        var activeAnims = ListedUnity<Animal>.List;
        for (int i = 0; i < activeAnims.Count; i++) {
            if (activeAnims[i] != anim && activeAnims[i].IsAlive) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 每次场上动物数量的变化都会走这里
    /// </summary>
    void GetLevelState(Animal animal,bool isKilled) {
        // Any state other than Playing ends the level. For kills the announcement is delayed 2 s
        // unless a countdown is already pending; otherwise the end is announced at once.
        CurrentLeveState = isLevelEnd(animal);
        if (CurrentLeveState != LevelState.Playing) {
            if (isKilled) {
                if (levelResultTimeStamp <= 0)
                {
                    levelResultTimeStamp = 2.0f;
                }
                SetGameEnd();
            }  else {
                Messager.OnLevelEnd(CurrentLeveState);
            }
        }
    }
    /// <summary>
    /// 游戏结束通知
    /// </summary>
    public void SetGameEnd() {
        var activeAnims = ListedUnity<Animal>.List;
        for (int i = 0; i < activeAnims.Count; i++)
        {
            if (activeAnims[i] != null)
            {
                activeAnims[i].SetGameEnd();
            }
        }
    }

    /// <summary>
    /// Level state is settled first. Then each of brain, heart and lung earns at most one
    /// achievement per kill, matched by substring in the last shot's hit parts, followed by one
    /// general achievement with an empty part name.
    /// </summary>
    public void onAnimalKilled(Animal anim) {
        GetLevelState(anim, true);
        Animal.ShotInfo shot = anim.GetLastShotInfo(false);
        bool hitHeart = true;
        bool hitBrain = true;
        bool hitLung = true;
		int i = 0;
		while (shot.hitResults != null) {
            if (i >= shot.hitResults.Count)
                break;
            if (shot.hitResults[i].partName.Contains("Brain")&& hitBrain) {
                AchievementManager.Instance.AddAchievement(anim.AnimalData, LevelData, curWeaponData, "Brain");
                hitBrain = false;
            }
            if (shot.hitResults[i].partName.Contains("Heart") && hitHeart)
            {
                AchievementManager.Instance.AddAchievement(anim.AnimalData, LevelData, curWeaponData, "Heart");
                hitHeart = false;
            }               
            if (shot.hitResults[i].partName.Contains("Lung") && hitLung)
            {
                AchievementManager.Instance.AddAchievement(anim.AnimalData, LevelData, curWeaponData, "Lung");
                hitLung = false;
            }          
            i++;
		}
        AchievementManager.Instance.AddAchievement(anim.AnimalData, LevelData, curWeaponData, string.Empty);
    }

    /// <summary>
    /// An animal leaving the scene is judged like a kill, so its departure can trigger a Hunt-mode
    /// loss.
    /// </summary>
    public void onAnimalExited(Animal anim) {
        GetLevelState(anim, true);

    }

    public int GetQualityReward()
    {
        // Each bonus getter rounds up the value stored by GetAllreward, so GetAllreward must run
        // first.
        return Mathf.CeilToInt(fQuality);
    }

    public int GetBrainReward()
    {
        return Mathf.CeilToInt(fBrain);
    }
    public int GetHeartReward()
    {
        return Mathf.CeilToInt(fHeart);
    }
    public int GetLungReward()
    {
        return Mathf.CeilToInt(fLung);
    }
    /// <summary>
    /// Won pays the full bonus. Lost pays 20% if any goal kill was counted, else nothing. Example:
    /// bounsValue 100 and a loss with 2 kills gives 20. Playing or Quit keep the previous
    /// curExpValue.
    /// </summary>
    public int GetLevelReward() {
        switch (CurrentLeveState) {
            case LevelState.Lost:
                if (hitCount > 0)
                    curExpValue = this.LevelData.bounsValue * 0.2f;
                else
                    curExpValue = 0;
                break;
            case LevelState.Won:
                curExpValue = this.LevelData.bounsValue;
                break;
        }

        return Mathf.CeilToInt(curExpValue);
    }

    /// <summary>
    /// Computes the organ and quality bonuses from curExpValue. Each killed entry adds at most one
    /// heart, one brain and one lung share. Example: experience 100 and one kill hitting heart and
    /// lung gives heart 4 and lung 2. Non-kill entries add nothing.
    /// </summary>
    public void GetAllreward()
    {
        fLung = 0.0f;
        fHeart = 0.0f;
        fBrain = 0.0f;
        GetLevelReward();
        for (int i = 0; i < allKilled.Count; i++)
        {
            if (allKilled[i].isKill)
            {
                bool hitHeart = true;
                bool hitBrain = true;
                bool hitLung = true;
                int index = 0;
                while (allKilled[i].shotInfo.hitResults != null)
                {
                    if (index >= allKilled[i].shotInfo.hitResults.Count)
                        break;
                    if (allKilled[i].shotInfo.hitResults[index].partName.Contains("Heart") && hitHeart)
                    {
                        fHeart += curExpValue * HeartRate;
                        hitHeart = false;
                    }
                    if (allKilled[i].shotInfo.hitResults[index].partName.Contains("Brain") && hitBrain)
                    {
                        fBrain += curExpValue * BrainRate;
                        hitBrain = false;
                    }

                    if (allKilled[i].shotInfo.hitResults[index].partName.Contains("Lung") && hitLung)
                    {
                        fLung += curExpValue * LungRate;
                        hitLung = false;
                    }
                    index++;
                }
            }
        }
        // Quality bonus scales the level experience by the weapon quality captured at StartLevel.
        fQuality = curExpValue * curWeaponData.Quality;
    }
    /// <summary>
    /// Sums the rounded-up parts and credits them as coins. Example: experience 100, quality 0.5,
    /// heart 4 and lung 2 give 100 + 50 + 4 + 2 + 0 = 156. Calling it again credits the coins
    /// again.
    /// </summary>
    public int GetReward() {
        GetAllreward();
        int result = GetLevelReward()+GetQualityReward()+GetHeartReward()+GetLungReward()+GetBrainReward();
  

        PlayerDataManager.AddCoinsOne(result);
        return result;
    }
}
