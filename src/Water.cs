using UnityEngine;

public class Water : MonoBehaviour
{
	
	// Update is called once per frame
	void Update () {
	
	}
}
