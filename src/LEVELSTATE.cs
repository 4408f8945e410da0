/// <summary>
/// The level outcome the result screen compares LevelManager.CurrentLeveState with.
/// </summary>
public static class LEVELSTATE
{
    public const LevelManager.LevelState SUCCESS = LevelManager.LevelState.Won;
}
