/// <summary>
/// Holds the animal categories; AnimalData derives from it, so AnimalData.AnimalType is this same
/// enum.
/// </summary>
public class FightCategory
{
    /// <summary>
    /// Deer is a ground animal, Bird dies from any hit, Flyer flies in wave levels, CloseRun runs
    /// at the camera and attacks.
    /// </summary>
    public enum AnimalType
    {
        Deer,
        Bird,
        Flyer,
        CloseRun,
    }
}
