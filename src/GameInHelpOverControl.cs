/*
 * When the UI manager enters the help-over state, this disables the top menu options and opens the
 * help-over dialog through UITopMenu. It subscribes to the state event only while it is enabled
 * and only if the manager already exists.
 */
using UnityEngine;

public class GameInHelpOverControl : MonoBehaviour
{
	public GameInHelpOverControl()
	{
	}

	private void EnterState(GameInUIManager.State state)
	{
		if (state != GameInUIManager.State.GameHelpOverState)
		{
		}
		else
		{
			SingletonUnity<UITopMenu>.Instance.SetEnableOptions(false);
			SingletonUnity<UITopMenu>.Instance.ClikcHelpOverDialog();
		}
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
}
