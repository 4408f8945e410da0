/*
 * Sets this object's particle system to playback speed 1 on Awake.
 */
using UnityEngine;

public class ParticleSpeed : MonoBehaviour 
{
	void Awake() 
	{
        particleSystem.playbackSpeed = 1f;
	}
}
