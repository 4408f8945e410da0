/// <summary>
/// The sound clips of one weapon, keyed by WeaponData.WeaponAudioName.
/// </summary>
public class WeaponAudioData
{
    public string name;
    public string shotAudio;
    public string reloadAudio;
    public string reloadInAudio;
    public string reloadOutAudio;
    public string rechamber;
}
