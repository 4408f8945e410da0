/*
 * Inspector-set data: left, right, up and down angle limits plus a time.
 */
using UnityEngine;

public class LookNode : MonoBehaviour
{
	public float LeftAngle;

	public float RightAngle;

	public float UpAngle;

	public float DownAngle;

	public float time;

	private void Awake()
	{
	}
}
