using UnityEngine;

/// <summary>The scope's zoom slider (0..1) on the sight UI.</summary>
public class UISightSlider : UISlider
{
}
