/*
 * Confirmation dialog that shows a caller-supplied title, plays a success sound, and hides its
 * effect object when performance is rated below Low.
 */
using UnityEngine;
using System;

public class ImportTimeOkDialog : UiDialog 
{
	
	public GameObject EffectObject;

	// Use this for initialization
	void Start () 
    {
		
		// This compares by enum order: only levels declared before Low switch the effect off.
		if(Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() < PerformanceManager.PerformanceLevel.Low)
		{
            EffectObject.SetActiveRecursively(false);
		}
		else
		{
		
		}
	}

    public override void InitDialog(System.Action<object> yes, System.Action<object> no, params object[] p)
    {
        base.InitDialog(yes, no, p);
        // p needs at least two entries with a string or null at index 1; otherwise the index or
        // the cast throws.
        LabelTitlel.text = ((string)p[1]);
        SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.UI_Success);

    }

	public override void ClickYes ()
	{
		base.ClickYes ();
	}



};
