/*
 * Runs the in-game UI as a state machine. SetState shows and hides the dialog objects for each
 * State, sets Time.timeScale for pause, attack and buy, notifies subscribers, and then records
 * both the previous and the new state. BackState is reached from Escape in Update or from a UI
 * click, and decides from the current state whether to pause, resume, close the top menu's dialog
 * or leave the level. ReturnPause goes back to the remembered previous state. Awake hides every
 * dialog, so nothing shows until a caller sets a state, and SetClickEnable turns off both UI input
 * and back handling.
 */
using System;
using UnityEngine;

public class GameInUIManager : SingletonUnity<GameInUIManager>
{
    /// <summary>
    /// SetState handles all nine states. BackState reacts to six of them (Play, Pause, GameOver,
    /// Buy, PreOver, HelpOver) and ignores a press in PreView, Attack and LastShow.
    /// </summary>
    public enum State
    {
        GamePreViewState,
        GamePlayState,
        GamePauseState,
        GamePreOverState,
        GameHelpOverState,
        GameAttackState,
        GameOverState,
        GameBuyState,
        GameLastShowState
    }

    public GameObject m_GamePlayingDialog;
    public GameObject m_GameOverDialog;
    public GameObject m_GamePreviewDialogObject;
    public GameObject m_PauseGameObject;
    public GameObject m_GameHelpObject;
    public GameObject m_AttackObject;
    public GameObject mOtherObject;
    public GameObject m_BuyObject;
    public GameObject m_preOverObject;
    public GameObject m_HelpOverObject;
    public GameObject mGameObject;
    /// <summary>
    /// Holds whether the help object was active when play was left for pause, attack or buy, and
    /// entering GamePlayState reactivates help from it. It starts false, so the first entry into
    /// play keeps help hidden.
    /// </summary>
    private bool m_bGameHelpShow = false;
    private State m_GameInUIState;
    /// <summary>
    /// Every SetState call overwrites this with the state being left, even when the same state is
    /// set again. ReturnPause restores it.
    /// </summary>
    private State m_BeforeGameInUIState;
    /// <summary>
    /// Raised with the new state before m_GameInUIState is updated; subscribers that read CurrentState
    /// during the callback still see the old state.
    /// </summary>
    public Action<State> OnGameInUIManagerEnterState;
    public Animal m_AnimalTarget;
    public int m_GameBuyType = 0;
    /// <summary>
    /// While true, back presses in GamePlayState and GameOverState do nothing; the other states
    /// still react.
    /// </summary>
    public bool m_bPressBack = false;
    /// <summary>
    /// Gate for BackState; SetClickEnable clears it when a retry starts leaving the level, so the back
    /// key stays inert from then on.
    /// </summary>
    bool bClickEnable = true;
    /// <summary>
    /// One overlay sprite serves as both the black background (SetBkGameObject) and the white flash
    /// (SetFlashObject). Each call writes its own color, so the two uses can alternate.
    /// </summary>
    public GameObject mBkGameObject;

    public State CurrentState
    {
        get
        {
            return m_GameInUIState;
        }
    }

    /// <summary>
    /// The null check lets state changes run with no subscriber. Components such as
    /// GamePreOverControl add and remove themselves as they are enabled and disabled.
    /// </summary>
    void InternalEnterState(State state)
    {
        if (OnGameInUIManagerEnterState != null)
        {
            OnGameInUIManagerEnterState(state);
        }

    }

    /// <summary>
    /// SendMessage calls the named method on every component of the playing dialog.
    /// DontRequireReceiver makes a name with no matching method a silent no-op, and a null dialog
    /// skips the send.
    /// </summary>
    public void SendGameInUIMessage(string msg)
    {
        if (m_GamePlayingDialog != null)
        {
            m_GamePlayingDialog.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
        }

    }

    /// <summary>
    /// Same delivery as SendGameInUIMessage, aimed at the help object instead, and skipped when
    /// that object is null.
    /// </summary>
    public void SendGameInSightMessage(string msg)
    {

        if (m_GameHelpObject != null)
        {
            m_GameHelpObject.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // SetActiveRecursively(false) turns off the whole hierarchy, and setting active = true
        // afterwards re-enables only the root. Its children therefore stay hidden until a state
        // shows them.
        mGameObject.SetActiveRecursively(false);
        // m_GameInUIState holds the enum's first value, GamePreViewState, until SetState is first
        // called, although no dialog is visible yet.
        NGUITools.SetActive(m_GamePlayingDialog, false);
        NGUITools.SetActive(m_GameOverDialog, false);
        NGUITools.SetActive(m_PauseGameObject, false);
        NGUITools.SetActive(m_GameHelpObject, false);
        NGUITools.SetActive(m_BuyObject, false);
        NGUITools.SetActive(mOtherObject, false);
        NGUITools.SetActive(m_GamePlayingDialog, false);
        NGUITools.SetActive(m_preOverObject, false);
        NGUITools.SetActive(m_AttackObject, false);
        NGUITools.SetActive(m_HelpOverObject, false);
        mGameObject.active = true;
    }

    // Use this for initialization
    void Start()
    {
        // Music is chosen by the level data's audioName through the persistent AudioManager; the
        // other arguments go straight to PlayMusicClock.
        LevelData levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
        SingletonDontDestoryUnity<AudioManager>.Instance.PlayMusicClock(levelData.audioName, 1f, 1f, 2f, 16f);
    }

    public void GameInPauseExit()
    {
        // The counter is bumped before leaving, so an exit from pause counts the same as a game
        // over.
        PlayerDataManager.GameOverCount++;
        // Pause left Time.timeScale at 0, and the scale is global across scenes, so it must be
        // restored before exiting or the next scene would start frozen.
        Time.timeScale = 1;
        SingletonDontDestoryUnity<GameManger>.Instance.ExitGamein();
    }

    public void SetClickEnable()
    {
        if (UICamera.current != null)
        {
            // A zero event mask makes the current UI camera deliver no clicks or touches, and
            // clearing bClickEnable also blocks Escape. With no current camera only the flag is
            // cleared, and nothing here sets either one back.
            UICamera.current.eventReceiverMask = 0;
        }
        bClickEnable = false;
    }

    public void ClickBackState()
    {
        // UI-button entry into BackState, subject to the same bClickEnable and m_bPressBack gates
        // as Escape.
        BackState(true);
    }

    public void SetBkGameObject(bool bShow)
    {
        if (bShow)
        {
            // The color is forced to black only when showing; hiding leaves whatever color a flash
            // last set.
            UISprite bkSprite = mBkGameObject.GetComponent<UISprite>();
            bkSprite.color = (Color.black);
        }
        NGUITools.SetActive(mBkGameObject, bShow);
    }

    public void SetFlashObject()
    {
        UISprite bkSprite = mBkGameObject.GetComponent<UISprite>();
        // The overlay starts white at alpha 0 and is activated before the tween runs.
        // ResetToBeginning then PlayForward restarts the tween on each call.
        bkSprite.color = (Color.white);
        bkSprite.alpha = 0.0f;
        NGUITools.SetActive(mBkGameObject, true);

        UITweener uITween = mBkGameObject.GetComponent<UITweener>();
        if (uITween != null)
        {
            uITween.ResetToBeginning();
            uITween.PlayForward();
            // FlashFinish hides the overlay when the tween ends. Without a UITweener the overlay
            // stays visible.
            EventDelegate.Add(uITween.onFinished, FlashFinish);
        }
    }

    void FlashFinish()
    {
        NGUITools.SetActive(mBkGameObject, false);
    }

    public void BackState(bool bPress)
    {
        if (!bClickEnable)
        {
            return;
        }

        // From play, back opens the pause state unless m_bPressBack is set.
        if (m_GameInUIState == State.GamePlayState)
        {
            if (m_bPressBack)
            {
                return;
            }
            SetState(State.GamePauseState);

        }
        else if (m_GameInUIState == State.GamePauseState)
        {
            UITopMenu um = SingletonUnity<UITopMenu>.Instance;
            // Each press closes one top-menu dialog. Only once none are open does the pause end:
            // the feature view is disabled, time returns to 1 and play resumes.
            if (um.NoDialogOpen)
            {
                SingletonDontDestoryUnity<GameManger>.Instance.DisableFeatureView();
                Time.timeScale = 1;
                SetState(State.GamePlayState);
            }
            else
            {
                um.CloseDialog();
            }


        }
        else if(m_GameInUIState == State.GameOverState)
        {
            if (m_bPressBack)
            {
                return;
            }
            // With no dialog open this leaves the level, resetting time to 1 first, as
            // GameInPauseExit does.
            UITopMenu um = SingletonUnity<UITopMenu>.Instance;
            if (um.NoDialogOpen)
            {
                Time.timeScale = 1;
                SingletonDontDestoryUnity<GameManger>.Instance.ExitGamein();
            }
            else
            {
                um.CloseDialog();
            }
        }
        else if (m_GameInUIState == State.GameBuyState)
        {
            UITopMenu um = SingletonUnity<UITopMenu>.Instance;
            // Buy resumes play the way pause does, but without DisableFeatureView.
            if (um.NoDialogOpen)
            {
                Time.timeScale = 1;
                SetState(State.GamePlayState);
            }
            else
            {
                um.CloseDialog();
            }
        }
        else if (m_GameInUIState == State.GamePreOverState)
        {
            UITopMenu um = SingletonUnity<UITopMenu>.Instance;
            // In PreOver and HelpOver, back only closes the coin shop when it is on top and
            // otherwise does nothing, so these states cannot be left with back.
            if (um.CoinShopOnTop)
            {
                um.CloseDialog();
            }
        }
        else if (m_GameInUIState == State.GameHelpOverState)
        {
            UITopMenu um = SingletonUnity<UITopMenu>.Instance;
            if (um.CoinShopOnTop)
            {
                um.CloseDialog();
            }
        }
    }

    public void ReturnPause()
    {

        // Example: SetState(Pause) from play leaves current = Pause and before = Play. ReturnPause
        // then sets Play and leaves before = Pause, so a second call would pause again. The time
        // scale is forced to 1 whatever the target, and a target of Pause sets it back to 0.
        Time.timeScale = 1;
        SetState(m_BeforeGameInUIState);
    }

    public void SetState(State state)
    {
        switch (state)
        {
            case State.GamePreViewState:
                {
                    NGUITools.SetActive(m_GamePreviewDialogObject, true);
                    NGUITools.SetActive(mOtherObject, false);
                    InternalEnterState(state);
                }
                break;
            case State.GamePlayState:
                {
                    NGUITools.SetActive(m_PauseGameObject, false);
                    NGUITools.SetActive(m_GamePreviewDialogObject, false);
                    NGUITools.SetActive(m_GamePlayingDialog, true);
                    NGUITools.SetActive(m_GameHelpObject, m_bGameHelpShow);
                    NGUITools.SetActive(mOtherObject, false);
                    NGUITools.SetActive(m_BuyObject, false);
                    
                    InternalEnterState(state);

                }
                break;
            case State.GamePauseState:
                {
                    
                    // A scale of 0 freezes everything driven by scaled time; BackState or
                    // ReturnPause sets it back to 1.
                    Time.timeScale = 0;
                    
                    // This is read before the help object is hidden below; reading it afterwards
                    // would always give false and help would not come back on resume.
                    m_bGameHelpShow = m_GameHelpObject.active; 
                       
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_GameHelpObject, false);
                    NGUITools.SetActive(m_PauseGameObject, true);
                    NGUITools.SetActive(mOtherObject, true);
                    
                    InternalEnterState(state);
                }
                break;
            case State.GamePreOverState:
                {
                    // PreOver draws its panel and keeps mOtherObject shown, but does not touch
                    // m_AttackObject or m_BuyObject.
                    NGUITools.SetActive(m_preOverObject, true);
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_GameHelpObject, false);
                    NGUITools.SetActive(m_PauseGameObject, false);
                    NGUITools.SetActive(mOtherObject, true);

                    InternalEnterState(state);
                }
                break;
            case State.GameHelpOverState:
                {
                    NGUITools.SetActive(m_HelpOverObject, true);
                    // HelpOver also hides m_preOverObject, so it can take over from PreOver
                    // directly.
                    NGUITools.SetActive(m_preOverObject, false);
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_GameHelpObject, false);
                    NGUITools.SetActive(m_PauseGameObject, false);
                    NGUITools.SetActive(mOtherObject, true);
                    InternalEnterState(state);
                }
                break;
            case State.GameAttackState:
                {
                    // Attack keeps time running at 1 and hides mOtherObject, unlike pause and buy.
                    Time.timeScale = 1;
                    m_bGameHelpShow = m_GameHelpObject.active;
                    
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_GameHelpObject, false);
                    NGUITools.SetActive(m_PauseGameObject, false);
                    NGUITools.SetActive(m_AttackObject,true);
                    NGUITools.SetActive(mOtherObject, false);
                    InternalEnterState(state);
                }
                break;
            case State.GameOverState:
                {
                    // GameOver hides the attack panel but leaves the time scale and the help
                    // object as they were.
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_AttackObject, false);
                    NGUITools.SetActive(m_GameOverDialog, true);
                    NGUITools.SetActive(mOtherObject, true);
                    InternalEnterState(state);
                }
                break;
            case State.GameBuyState:
                {
                    Time.timeScale = 0;
                    m_bGameHelpShow = m_GameHelpObject.active;
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_GameHelpObject, false);
                    NGUITools.SetActive(m_PauseGameObject, false);
                    NGUITools.SetActive(mOtherObject, true);
                    NGUITools.SetActive(m_BuyObject, true);
                    InternalEnterState(state);
                }
                break;
            case State.GameLastShowState:
                {
                    // LastShow hides the play and help objects but raises no event, so subscribers
                    // are not told about this state.
                    NGUITools.SetActive(m_GamePlayingDialog, false);
                    NGUITools.SetActive(m_GameHelpObject, false);
                    
                }
                break;
            // Values outside the enum change no UI, yet are still recorded as the current state
            // below.
            default:
                break;
        }
        // The old state is saved before it is overwritten; in the reverse order both fields would
        // hold the new state.
        m_BeforeGameInUIState = m_GameInUIState;
        m_GameInUIState = state;
    }

    protected override void OnDestroy()
    {
        // Drops every subscriber and the animal reference before the base singleton teardown runs.
        OnGameInUIManagerEnterState = null;
        m_AnimalTarget = null;
        base.OnDestroy();
    }

    // Update is called once per frame
    void Update()
    {
        // In Unity, Escape is also the Android back key, so both reach the same BackState logic.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackState(false);
        }
    }
};
