/*
 * Runs a timed tap-ring prompt as an integer state machine that Update advances. The states are:
 * -2 idle, -1 counting down the start delay, 0 accelerating shrink to middleScale, 1 linear shrink
 * toward endScale, 2 fade after a miss, 3 grow-and-fade after a hit, 4 finished after a miss and 5
 * repeatedly calling ShowAttack. ShowDialog must run first, because it resets the state, timings
 * and visuals. ClickButton turns taps into hits, and outcomes go to gameInAttackControl as
 * AttackSucceed or AttackFailure.
 */
using UnityEngine;

public class UIAttackButton : MonoBehaviour
{
	public UISprite[] ShowSprite;
	public UIWidget[] Container;
	public Transform ChangeTransform;
	public Transform ShowTransform;
	public GameInAttackControl gameInAttackControl;

	private int state = -2;
	private Vector3 buttonPosition = Vector3.one;
	
	private float shrinkDuration;
	private float waitDuration;
	private float startDelay;
	private float startScale = 1f;
	private float middleScale = 0.62f;
	private float endScale = 0.3f;
	private float shrinkAcceleration;
	private float unusedValue;
	private float shrinkSpeed;
	private float currentScale;
	private float timer;
	private float currentAlpha = 1f;
	private bool immediate;

	public ParticleSystem buttonClickOkParticle;
	public ParticleSystem buttonClickNoParticle;

	public void ShowDialog(Vector3 position, float delay, float shrinkTime, float waitTime)
	{
		state = -1;
		buttonPosition = position;
		startDelay = delay;
		shrinkDuration = shrinkTime;
		waitDuration = waitTime;
		// Chosen from s = a·t²/2 so the accelerating shrink reaches middleScale exactly at
		// shrinkDuration; e.g. shrinkTime 0.5 gives a = 2·(1 − 0.62)/0.25 = 3.04.
		shrinkAcceleration = 2f * (startScale - middleScale) / (shrinkDuration * shrinkDuration);
		NGUITools.SetActive(gameObject, true);
		transform.localPosition = buttonPosition;
		ShowSprite[0].spriteName = "UI_touchring_1";
		Container[0].alpha = 0f;
		Container[1].alpha = 0f;
		buttonClickOkParticle.gameObject.SetActiveRecursively(false);
		buttonClickNoParticle.gameObject.SetActiveRecursively(false);
		ChangeTransform.localScale = new Vector3(startScale, startScale, startScale);
		ShowTransform.localScale = Vector3.one;
		// A zero or negative delay marks immediate mode, which keeps Update running during the
		// attack state and lets state 0 hand off to state 5 instead of 1.
		immediate = delay <= 0f;
	}

	public void CloseDialog()
	{
		NGUITools.SetActive(gameObject, false);
	}

	private void Start()
	{
	}

	public void ClickButton()
	{
		// Only states 1 and 5 accept a hit; other states ignore the tap. The exception is state 0
		// outside the attack state: it zeroes the remaining wait and enters state 1, so the next
		// Update takes the miss branch.
		if (state != 1 && state != 5)
		{
			if (state == 0 && !SingletonUnity<GameHelperManager>.Instance.GetAttackState())
			{
				waitDuration = 0f;
				state = 1;
			}
			return;
		}
		// In immediate attack mode, restores the target's animation speed when its current state
		// is an Attack.
		if (SingletonUnity<GameHelperManager>.Instance.GetAttackState() && immediate)
		{
			Attack attack = SingletonUnity<GameInUIManager>.Instance.m_AnimalTarget.CurrentState as Attack;
			if (attack != null)
			{
				attack.ReturnAnimaSpeed();
			}
		}
		buttonClickOkParticle.gameObject.SetActiveRecursively(true);
		buttonClickOkParticle.Play();
		buttonClickOkParticle.transform.position = transform.position;
		// State 3 then grows ShowTransform from scale 1 to 2 while fading, using the timer reset
		// below.
		state = 3;
		gameInAttackControl.ButtonClick();
		gameInAttackControl.AttackSucceed();
		Container[1].alpha = 0f;
		timer = 0f;
	}

	private void Update()
	{
		// While the helper is in its attack state, a prompt shown with a positive delay freezes
		// here in whatever state it was in.
		if (SingletonUnity<GameHelperManager>.Instance.GetAttackState() && !immediate)
		{
			return;
		}
		switch (state)
		{
		case -1:
			startDelay -= Time.deltaTime;
			if (startDelay <= 0f)
			{
				Container[0].alpha = 1f;
				Container[1].alpha = 1f;
				timer = 0f;
				state = 0;
			}
			break;
		case 0:
			timer += Time.deltaTime;
			// Uniformly accelerated shrink; alongside it, Container[0] alpha eases from 1 down to
			// 0.6 over shrinkDuration.
			currentScale = startScale - 0.5f * timer * timer * shrinkAcceleration;
			ChangeTransform.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
			currentAlpha = 1f - Mathf.Clamp01(timer / shrinkDuration) * 0.4f;
			Container[0].alpha = currentAlpha;
			// The scale test also ends the phase when a long frame overshoots, and the scale is
			// snapped to middleScale either way.
			if (timer >= shrinkDuration || currentScale <= middleScale)
			{
				ChangeTransform.transform.localScale = new Vector3(middleScale, middleScale, middleScale);
				// Linear speed that reaches endScale exactly when the wait runs out, e.g. (0.62 −
				// 0.3)/0.8 s = 0.4 per second.
				shrinkSpeed = (middleScale - endScale) / waitDuration;
				if (SingletonUnity<GameHelperManager>.Instance.GetAttackState() && immediate)
				{
					state = 5;
				}
				else
				{
					state = 1;
				}
				timer = 0f;
			}
			break;
		case 1:
			timer += Time.deltaTime;
			waitDuration -= Time.deltaTime;
			currentScale = middleScale - shrinkSpeed * timer;
			ChangeTransform.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
			if (waitDuration <= 0f || currentScale <= endScale)
			{
				state = 2;
				// The timer now counts down from 1 and multiplies the alpha captured at the moment
				// of the miss, so the ring fades out in one second.
				timer = 1f;
				ShowSprite[0].spriteName = "UI_touchring_break";
				currentAlpha = Container[0].alpha;
				Container[1].alpha = 0f;
				buttonClickNoParticle.gameObject.SetActiveRecursively(true);
				buttonClickNoParticle.Play();
				buttonClickNoParticle.transform.position = transform.position;
			}
			break;
		case 2:
			timer -= Time.deltaTime;
			Container[0].alpha = currentAlpha * timer;
			if (timer <= 0f)
			{
				// AttackFailure fires once; state 4 has no case, so later Updates do nothing.
				gameInAttackControl.AttackFailure();
				state = 4;
			}
			break;
		case 3:
			timer += Time.deltaTime;
			// The timer is clamped at 1, so the ring ends at double size before going idle; with
			// currentAlpha 0.6 left from the shrink, alpha reaches 0 at that point.
			if (timer > 1f)
			{
				timer = 1f;
				state = -2;
			}
			ShowTransform.transform.localScale = new Vector3(timer + 1f, timer + 1f, timer + 1f);
			Container[0].alpha = currentAlpha - timer * 0.6f;
			break;
		case 5:
			// Called every frame with the button's local position until a tap moves the prompt to
			// state 3.
			SingletonUnity<GameHelperManager>.Instance.ShowAttack(transform.localPosition);
			break;
		}
	}
}
