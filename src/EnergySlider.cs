using UnityEngine;

/// <summary>
/// The top bar's Hunting Pass gauge: a bar filled to current over max, and the count as text.
/// </summary>
public class EnergySlider : MonoBehaviour
{
    public UISlider uislider;
    public UILabel uilabel;

    private int maxEnergy = 1;

    public void CreateSlider(int max, int current)
    {
        maxEnergy = Mathf.Max(max, 1);
        UpdateSlider(current);
    }

    public void UpdateSlider(int current)
    {
        uislider.value = Mathf.Clamp01((float)current / maxEnergy);
        uilabel.text = current + "/" + maxEnergy;
    }
}
