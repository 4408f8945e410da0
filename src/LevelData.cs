using System.Collections.Generic;

/// <summary>
/// One mission row. The names of MissionMode are part of the save: region progress is kept under
/// RegionName + missionMode.
/// </summary>
public class LevelData
{
    /// <summary>
    /// RandomMode is the default value, which GameManger treats like Challenge and Special.
    /// </summary>
    public enum MissionMode
    {
        RandomMode = 0,
        LevelMode = 1,
        ChallengeMode = 2,
        SpecialMode = 3,
    }

    /// <summary>
    /// Hunt_Mode spawns on the nodes of a static field; the others run in SpecialLevelManager, the
    /// Motion ones from the truck on a camera path.
    /// </summary>
    public enum GameMode
    {
        Hunt_Mode,
        Wave_Mode,
        Motion_Hunt_Mode,
        Motion_Wave_Mode,
    }

    /// <summary>
    /// None has no last-kill camera, Normal hides the decorations, Turn skips the preview; person
    /// marks a level whose target is a person, where the stun grenade is disabled.
    /// </summary>
    public enum AnimType
    {
        None,
        Normal,
        Turn,
        person,
    }

    public string LevelName;
    public string RegionName;
    public MissionMode missionMode;
    public GameMode gameMode;
    public AnimType animType;
    public string ScenceName;
    public string layoutName;
    public string audioName;

    /// <summary>
    /// AnimalName of the animal to kill; RandomAnimalDataName, when set, names a mixed list.
    /// </summary>
    public string target;
    public string RandomAnimalDataName;
    public int goal;
    public int minSpwanCount;
    public int CurrentAnimalLevel;
    /// <summary>
    /// -1 places animals on no node level.
    /// </summary>
    public int PlaceNodeLevel;
    /// <summary>
    /// Node names, "a|b", looked up in the node region given to GetSpecificNode.
    /// </summary>
    public string specificNodes;
    public int regionIndex;
    public int regionCount;
    /// <summary>
    /// The organ the goal must be shot in; empty for any hit.
    /// </summary>
    public string OrgameName;
    public float levelTime;
    public int energyCost;
    public int bounsValue;
    public int playerValue;
    /// <summary>
    /// -1 no attacks, 100 always, otherwise a chance together with AnimalData.attackChance.
    /// </summary>
    public int attackPlayerValue;
    public float attackHangTime;
    public int randMinLevel;
    public int randMaxLevel;
    public float startPostion;
    public bool isReserve;

    public bool isMustSpecilaRequire;
    public string requireTypeOne;
    public float requireTypeOneValue;
    public float requireTypeTwoValue;
    public float requireTypeThirdValue;
    public float requireTypeFourValue;

    /// <summary>
    /// The nodes named in specificNodes inside node region regionIndex, or null when none is
    /// named or found.
    /// </summary>
    public Node[] GetSpecificNode(int regionIndex)
    {
        if (string.IsNullOrEmpty(specificNodes))
            return null;
        List<Node> nodes = new List<Node>();
        foreach (string name in specificNodes.Split('|'))
        {
            Node node = Singleton<NodeManager>.Instance.GetLevelNode(regionIndex, name);
            if (node != null)
                nodes.Add(node);
        }
        return nodes.Count > 0 ? nodes.ToArray() : null;
    }
}
