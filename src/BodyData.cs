/// <summary>
/// One body part an animal can be hit in, with its damage and score multiplier. isUseInfrared is 1
/// for the organs that only show in infrared.
/// </summary>
public class BodyData
{
    public string BodyName;
    public float DamgeMultiple;
    public int isUseInfrared;
}
