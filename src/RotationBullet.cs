using UnityEngine;

public class RotationBullet : MonoBehaviour 
{
	private float rotationSpeed = 300f;
	//时间记录
	private float count;
	// Use this for initialization
	void Start () 
	{
		count = 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The spin rate scales with (count + 1) squared: it is 4 times the base rate after one
		// second and 9 times after two.
		count+=Time.deltaTime;
		//加速运动，x的Z轴越来越快
		transform.Rotate(Vector3.forward* rotationSpeed *RealTime.deltaTime* (count + 1) * (count + 1));
	}
}
