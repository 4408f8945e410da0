/// <summary>
/// The sound clips of one animal, keyed by AnimalData.AnimalAudioName.
/// </summary>
public class AnimalAudioData
{
    public string name;
    public string animalRunAudio;
    public string animalDieAudio;
}
