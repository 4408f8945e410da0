/*
 * Lets an object be told which MenuUIManager UI state to take.
 */
using UnityEngine;

	public interface UIStateInterface
	{
		void SetState( MenuUIManager.UIState state );
	}
