/// <summary>
/// One row of the animal table, keyed by AnimalName (which LevelData.target names).
/// </summary>
public class AnimalData : FightCategory
{
    public string AnimalName;
    public AnimalType animalType;
    /// <summary>
    /// Model asset; also the name of the child that takes the texture and the prefix of the horn
    /// node and the attack camera.
    /// </summary>
    public string resName;
    public string texture;
    /// <summary>
    /// Horn asset; a value containing "null" means no horn.
    /// </summary>
    public string hornType;
    public string AnimalAudioName;
    public string displayName;
    public string pluralName;
    public float health;
    public float scale = 1f;
    public float KillValue;

    public float maxSpeedRun;
    public float minSpeedRun;
    public float accSpeedRun;
    public float deccSpeedRun;
    public float turnAccRun;
    public float maxSpeedWalk;
    public float minSpeedWalk;
    public float accSpeedWalk;
    public float deccSpeedWalk;
    public float turnAccWalk;

    /// <summary>
    /// -1 never attacks; otherwise a percentage, weighted by LevelData.attackPlayerValue.
    /// </summary>
    public int attackChance = -1;
    public float attackStartTime;
    public float attackEndTime;
    public float attackDistanceFromCamera = 2.2f;

    /// <summary>
    /// Start and maximum health. The table gives one value per animal, whatever organ the level
    /// asks for.
    /// </summary>
    public float GetAnimalHealth(string organName)
    {
        return health;
    }

    /// <summary>
    /// The singular name for one animal, the plural for any other count.
    /// </summary>
    public string GetDisplayName(int count)
    {
        if (count == 1 || string.IsNullOrEmpty(pluralName))
            return displayName;
        return pluralName;
    }
}
