/*
 * Button handlers for a selection menu; only the achievement handler acts, switching the menu to
 * the shop state.
 */
using UnityEngine;

public class UIMainSelect : MonoBehaviour
{

    public void ClickAchivement()
    {
        SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.ShopMenuState);
    }

    public void ClickWeaponShop()
    {
    }

    public void ClickGoHunt()
    {
    }
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
