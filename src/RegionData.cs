/// <summary>
/// One hunting region. The table order is the unlock order.
/// </summary>
public class RegionData
{
    public string RegionName;
    /// <summary>
    /// Packs ("a|b") that must be on the device before the region's missions start.
    /// </summary>
    public string assets;
}
