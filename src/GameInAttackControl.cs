/*
 * When the UI manager enters the attack state, this lays out attack buttons at random spots on a
 * two-row, three-column grid and counts the clicks on them. AttackSucceed and AttackFailure settle
 * the Attack state of the current target animal. EnterState reads the button count and hang time
 * from GameManger, then ShowClickButton shows the buttons one after another. ButtonClick counts
 * down buttonCount, and AttackSucceed only settles the attack once that count is zero. In helper
 * mode the first button goes to a fixed cell, and the helper is closed on either outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInAttackControl : MonoBehaviour
{
	private float stateTimer;
	// attack state need hang time
	private float hangTime;
	public GameObject ButtonSpriteObject;
	private float showTimer;
	private UIAnchor uiAnchor;
	private UISprite uiSprite;
	private float elapsedTime;
	private int rowCount = 2;
	private int buttonIndex = 0;
	private bool isFirstShow = true;
	public  UIAttackButton[] uiAttackButtons;
	private bool isHelpAttack = false;

	private int buttonCount = 0;

	/// <summary>
	/// Slot s maps to column s % 3 and row s / 3, so slots 0 to 5 cover the six cells; for example
	/// slot 4 is row 1, column 1, which is (0, 100).
	/// </summary>
	private float[] rowOffsets = new float[] {-100f, 100f};
	private float[] columnOffsets = new float[] {-200f, 0f, 200f};

	public GameInAttackControl()
	{
	}

	private void OnEnable()
	{
		if (SingletonUnity<GameInUIManager>.IsCreated)
		{
			SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState += EnterState;
		}
	}

	private void OnDisable()
	{
		if (SingletonUnity<GameInUIManager>.IsCreated)
		{
			SingletonUnity<GameInUIManager>.Instance.OnGameInUIManagerEnterState -= EnterState;
		}
	}

	private void EnterState(GameInUIManager.State state)
	{
		if (state != GameInUIManager.State.GameAttackState)
		{
		}
		else
		{
			// buttonCount is also the number of clicks still needed. It must be at most six and at
			// most uiAttackButtons.Length, because each button takes one grid slot and one array
			// entry.
			this.buttonCount = SingletonDontDestoryUnity<GameManger>.Instance.NumButton;
			this.hangTime = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.attackHangTime;
			if (SingletonDontDestoryUnity<GameManger>.Instance.Player.IsUseProp(Player.PropType.Drink))
			{
				// The Drink prop doubles the hang time, so 4 s becomes 8 s, which ShowClickButton
				// then splits into two 4 s halves.
				this.hangTime *= 2f;
			}
			this.isHelpAttack = false;
			this.ShowClickButton(this.hangTime);
			SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Animal_Attack);
		}
	}

	private void ShowClickButton(float duration)
	{
		if(SingletonUnity<GameHelperManager>.Instance.GetAttackState())
		{
			isHelpAttack = true;
		}
		// Every button is closed first, so none stays visible from an earlier attack when this
		// round shows fewer buttons.
		for(int i = 0; i < this.uiAttackButtons.Length; i++)
		{
			uiAttackButtons[i].CloseDialog();
		}


		// This is the pool of free grid slots. Drawing and removing one slot per button keeps
		// every button in a different cell.
		List<int> randomArray = new List<int>();
		randomArray.Add(0);
		randomArray.Add(1);
		randomArray.Add(2);
		randomArray.Add(3);
		randomArray.Add(4);
		randomArray.Add(5);
		float startTime = 0;
		for(int i = 0; i < this.buttonCount; i++)
		{
			int randomNum = Random.Range(0,randomArray.Count);
			if(isHelpAttack && i == 0)
			{
				// The pool is still full for the first button, so index 4 picks slot 4, the middle
				// cell of the upper-offset row.
				randomNum = 4;
			}
			int slot = randomArray[randomNum];
			randomArray.RemoveAt(randomNum);
			// Integer Random.Range excludes its upper bound, so each axis gets a jitter of -10 to
			// 9 units.
			Vector3 pos = new Vector3(columnOffsets[slot % 3] + Random.Range(-10,10), rowOffsets[slot/3] + Random.Range(-10,10), 0);
			// Each button gets its start delay and the duration split into equal halves, so a
			// duration of 8 passes 4 and 4.
			uiAttackButtons[i].ShowDialog(pos, startTime, duration*0.5f, duration*0.5f);
			// Each following button starts 0.5 to 1 second after the previous one.
			startTime += Random.Range(0.5f,1);
		}
	}

	public void AttackSucceed()
	{
		// The attack succeeds only when every shown button has been clicked. Earlier calls only
		// run the helper closing below.
		if (buttonCount == 0)
		{
			Attack attack = SingletonUnity<GameInUIManager>.Instance.m_AnimalTarget.CurrentState as Attack;
			if (attack != null)
			{
				attack.AttackSucceed();
				SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Melee_Use, 0f);
				for(int i = 0; i < this.uiAttackButtons.Length; i++)
				{
					uiAttackButtons[i].CloseDialog();
				}
			}
			SingletonDontDestoryUnity<AudioManager>.Instance.Stop(AudioManager.Animal_Attack, 0.5f);
		}
		// The helper closing runs whatever buttonCount is.
		if(isHelpAttack) 
		{
			SingletonUnity<GameHelperManager>.Instance.CloseAttack(1.5f);
			PlayerDataManager.SetHelpAttackState();
		}
	}

	public void ButtonClick()
	{
		// This counts down toward the zero that AttackSucceed waits for.
		buttonCount--;
		SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Animal_Attack_Button);
	}

	public void AttackFailure()
	{
		Attack attack = SingletonUnity<GameInUIManager>.Instance.m_AnimalTarget.CurrentState as Attack;
		if (attack != null)
		{
			attack.AttackFailure();
			SingletonDontDestoryUnity<AudioManager>.Instance.PlaySound(AudioManager.Animal_Bite, 1f);
			for(int i = 0; i < this.uiAttackButtons.Length; i++)
			{
				uiAttackButtons[i].CloseDialog();
			}
		}
		if(isHelpAttack)
		{
			SingletonUnity<GameHelperManager>.Instance.CloseAttack(0f);
			PlayerDataManager.SetHelpAttackState();
		}
		
		SingletonDontDestoryUnity<AudioManager>.Instance.Stop(AudioManager.Animal_Attack, 0.5f);
	}
}
