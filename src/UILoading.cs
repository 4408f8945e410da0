/*
 * Waits for a delay, then starts menu music and switches the menu to the main menu state. Start
 * reads the wait time from the game manager. A zero or negative value is raised to 0.5 seconds,
 * and EnterMainMenu is then scheduled by name through Invoke.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILoading : MonoBehaviour
{
    private float holdTime = 4;
    private List<AssetBase> allNeedAssets;
    private float rotateSpeedEuler;
    private float time = 0;
    private float curTime = 0;
    private bool startGame = false;
    private bool loadComplete = false;
    private float waitTime = 1;

    private Vector3 camerapos = new Vector3(-3.155223f, 0.7630245f, 1.417437f);
    private Vector3 camerarotation = new Vector3(359.9283f, 222.3534f, 88.88901f);

    void Start()
    {
        waitTime = SingletonDontDestoryUnity<GameManger>.Instance.WaitTime();

        if (waitTime <= 0)
        {
            waitTime = 0.5f;
        }

        // Invoke finds the method by its name string, so renaming EnterMainMenu breaks this call
        // without a compile error.
        if (waitTime > 0)
            Invoke("EnterMainMenu", waitTime);
        else
        {
            EnterMainMenu();
        }
        this.time = 0;
    }

    void EnterMainMenu()
    {
        SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusic(AudioManager.Menu_Music);
        SingletonUnity<MenuUIManager>.Instance.SetState(MenuUIManager.UIState.MainMenuState);
    }
}
