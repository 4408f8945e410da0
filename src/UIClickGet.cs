/*
 * Holds two GameObject callbacks, ClickBuy and ClickShow, for other code to assign and invoke.
 */
using System;
using UnityEngine;

public class UIClickGet : MonoBehaviour
{
	public Action<GameObject> ClickBuy;

	public Action<GameObject> ClickShow;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
