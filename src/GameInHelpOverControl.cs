using UnityEngine;

/// <summary>
/// Opens the help-over dialog from the top menu when the UI enters the help-over state.
/// </summary>
public class GameInHelpOverControl : MonoBehaviour
{
	public GameInHelpOverControl()
	{
	}

	private void EnterState(GameInUIManager.State state)
	{
		GameInUIManager.State a = state;
		if (a != GameInUIManager.State.GameHelpOverState)
		{
		}
		else
		{
			// Top-menu options are turned off before the dialog shows so they can't be used while
			// it is open.
			SingletonUnity<UITopMenu>.Prop_0.SetEnableOptions(false);
			SingletonUnity<UITopMenu>.Prop_0.ClikcHelpOverDialog();
		}
	}

	private void OnEnable()
	{
		if (SingletonUnity<GameInUIManager>.Boolean_0)
		{
			SingletonUnity<GameInUIManager>.Prop_0.action_0 += new System.Action<GameInUIManager.State>(EnterState);
		}
	}

	private void OnDisable()
	{
		if (SingletonUnity<GameInUIManager>.Boolean_0)
		{
			SingletonUnity<GameInUIManager>.Prop_0.action_0 -= new System.Action<GameInUIManager.State>(EnterState);
		}
	}
}
