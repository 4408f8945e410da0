/*
 * Replays particle systems at random intervals when the performance level reaches NeedLevel. After
 * startTime seconds, PlayParticle plays them and reschedules itself between minTimePeriod and
 * maxTimePeriod seconds.
 */
using UnityEngine;

/// <summary>
/// 机械表例子特效
/// </summary>
public class ClockParticle : MonoBehaviour
{
    public float minTimePeriod = 15;
    public float maxTimePeriod = 20;

    public float startTime = 0;
    public bool IsNeedChild = false;

    public PerformanceManager.PerformanceLevel NeedLevel = PerformanceManager.PerformanceLevel.Medium;

    ParticleSystem[] particles;
    // Use this for initialization
    void Start()
    {
        if (NeedLevel > Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel())
        {
            // Below the required level the whole object tree is deactivated and nothing is
            // scheduled.
            gameObject.SetActiveRecursively(false);
            return;
        }
        if (IsNeedChild)
            particles = GetComponentsInChildren<ParticleSystem>();
        else
        {
            particles = new ParticleSystem[1];
            particles[0] = particleSystem;
        }
        Invoke("PlayParticle", startTime);
    }

    void PlayParticle()
    {
        if (particles != null)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Play(true);
            }
        }
        float random = UnityEngine.Random.Range(minTimePeriod, maxTimePeriod);
        Invoke("PlayParticle", random);
    }

    void OnDisable()
    {
        // Cancels the rescheduling chain. Start does not run again on re-enable, so playback stays
        // stopped.
        CancelInvoke();
    }
}
