/// <summary>
/// One entry of a mixed animal list: an AnimalName and its spawn weight.
/// </summary>
public class RandomAnimData
{
    /// <summary>
    /// The list the entry belongs to (LevelData.RandomAnimalDataName).
    /// </summary>
    public string listName;
    public string animName;
    public float weight;
}
