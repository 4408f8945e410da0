using UnityEngine;

public class ParticaleAnimator:MonoBehaviour 
{
    ParticleSystem ps;



    double time;


	void Awake () 
    {
        ps = this.GetComponent<ParticleSystem>();
        ps.playbackSpeed = 0.1f;
	}
	
	// Use this for initialization
	void Start () 
    {
        time = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Advances by real elapsed time, so the effect keeps moving regardless of Time.timeScale.
        float fDetalTime = Time.realtimeSinceStartup - (float)time;
        ps.Simulate(fDetalTime,true,false);
        time = Time.realtimeSinceStartup;
	}
}
