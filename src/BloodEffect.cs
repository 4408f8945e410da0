/*
 * Plays a blood overlay's tweens in four stages at times set by SetTime. OnEnable resets every
 * tweener and the clock. Update adds frame time and, once the clock reaches the current stage's
 * threshold, plays that stage's tweeners and moves to the next stage, stopping at stage 4.
 */
using UnityEngine;

//血效
public class BloodEffect : MonoBehaviour 
{
	public UITweener FirstTweener1;
	public UITweener FirstTweener2;
	
	public UITweener SecondTweener1;
	public UITweener SecondTweener2;
	public UITweener SecondTweener3;
	
	public UITweener ThirdTweener1;
	public UITweener ThirdTweener2;
	
	public UITweener UIWidgerTweener;
	
	UIWidget m_uiWidget = null;
	
	float m_timeInterval1 = 0f;
	float m_timeInterval2 = 0f;
	float m_timeInterval3 = 0f;
	float m_timeInterval4 = 0f;
	
	float m_currTime = 0f;
	
	//当前血效阶段
	int m_currIndex = 0;
	
	void Awake () 
	{
		m_uiWidget = gameObject.GetComponent<UIWidget>();
	}
	
	void OnEnable () 
	{
		FirstTweener1.ResetToBeginning();
		FirstTweener2.ResetToBeginning();
		
		SecondTweener1.ResetToBeginning();
		SecondTweener2.ResetToBeginning();
		SecondTweener3.ResetToBeginning();
		
		ThirdTweener1.ResetToBeginning();
		ThirdTweener2.ResetToBeginning();
		
		UIWidgerTweener.ResetToBeginning();
		
		m_currIndex = 0;
		m_currTime = 0f;
	}
	
	/// <summary>
	/// Thresholds count seconds since enable, not gaps between stages: SetTime(0.2, 0.5, 0.8, 1.5)
	/// starts the four groups at 0.2, 0.5, 0.8 and 1.5 seconds.
	/// </summary>
	public void SetTime (float t1,float t2,float t3,float t4)
	{
		m_timeInterval1 = t1;
		m_timeInterval2 = t2;
		m_timeInterval3 = t3;
		m_timeInterval4 = t4;
	}
	
	void Update () 
	{
		m_currTime += Time.deltaTime;
		// At most one stage starts per frame, so thresholds left at 0 still play the four groups
		// on four consecutive frames.
		switch(m_currIndex)
		{
		case 0:
			if(m_currTime >= m_timeInterval1)
			{
				FirstTweener1.Play();
				FirstTweener2.Play();
				m_currIndex = 1;	
			}
			break;
		case 1:
			if(m_currTime >= m_timeInterval2)
			{
				SecondTweener1.Play();
				SecondTweener2.Play();
				SecondTweener3.Play();
				m_currIndex = 2;
			}
			break;
		case 2:
			if(m_currTime >= m_timeInterval3)
			{
				ThirdTweener1.Play();
				ThirdTweener2.Play();
				m_currIndex = 3;
			}
			break;
		case 3:
			if(m_currTime >= m_timeInterval4)
			{
				UIWidgerTweener.Play();
				m_currIndex = 4;
			}
			break;
		case 4:
			break;
		}
	}
}
