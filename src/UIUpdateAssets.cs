/// <summary>
/// Holds the ids of the menu dialogs that are named; they share MenuUIManager's dialog ids
/// (0 yes/no, 6 exit, 8 pack bought, 10 credits).
/// </summary>
public class UIUpdateAssets
{
    public enum UIDialogType
    {
        CheckingAssets = 2,
        SpecialOffer = 3,
        LoadLevel = 4,
        SevenDayBouns = 5
    }
}
