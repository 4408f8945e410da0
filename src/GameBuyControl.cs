using UnityEngine;

public class GameBuyControl : MonoBehaviour
{
	private int buyType = 0;
	
	void EnterState (GameInUIManager.State state)
	{	
		switch(state)
		{
			case GameInUIManager.State.GameBuyState:
			{
				// m_GameBuyType picks the item: 0 opens the drink purchase and any other value opens
				// the battery purchase.
				buyType = GameInUIManager.Instance.m_GameBuyType;
				// Options are disabled before the purchase dialog opens.
				UITopMenu.Instance.SetEnableOptions(false);
				if(buyType == 0)
				{
					UITopMenu.Instance.ClickGameInBuyDrink();
				}
				else
				{
					UITopMenu.Instance.ClickGameInBuyBattery();
				}
				break;
			}
			default:
			{
				break;
			}
		}
	}

   private void OnEnable()
   {	
		// Subscribes only when the manager exists, so enabling before it is created leaves this
		// control unsubscribed.
		if(GameInUIManager.IsCreated)
		{	
			GameInUIManager.Instance.OnGameInUIManagerEnterState+=EnterState;
		}			
	}

	private void OnDisable()
	{
		if(GameInUIManager.IsCreated)
		{
			GameInUIManager.Instance.OnGameInUIManagerEnterState-=EnterState;
		}
	}
	// Update is called once per frame
	void Update ()
	{
	}
}
