using UnityEngine;

/// <summary>
/// 切换layer的脚本
/// </summary>
public class ChangeLayer : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
    {
        // Forces the default layer both at start and on every re-enable.
        if (gameObject.layer != 0)
        {
            gameObject.layer = 0;
        }
	}

    void OnEnable()
    {
        if (gameObject.layer != 0)
        {
            gameObject.layer = 0;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
