/*
 * Holds references to a background object and a position tween; its methods do no work.
 */
using UnityEngine;

public class UIHelpHand : MonoBehaviour {

    public GameObject UIBk;

    public TweenPosition tweenPosition;
	void Awake () {
	
	}

    public void SetBkEnable(bool isEnable)
    {
    }

    public void InitHand(int _buttonID)
    {

    }
}
