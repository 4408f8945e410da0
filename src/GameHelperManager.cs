/*
 * Runs a step-by-step tutorial overlay built from three prefabs loaded from Resources: a help
 * dialog, a pointing hand and a background that can be dimmed. A caller picks a step with
 * ShowHelpState. That call creates any missing prefab, sets which overlays show and where their
 * UIAnchor offsets place them, and sets an inner phase. Each frame, Update calls UpdateHelpState.
 * For the steps it handles, UpdateHelpState counts down waits, waits for a tap after a one-second
 * guard, and moves the step on to SHOW_HAND. Update then runs a second tap handler keyed by the
 * integer mType. The class also raises and lowers outside UIPanel depths, and reads tutorial flags
 * from PlayerDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Other classes, and NeedStopLevelTime here, reach this component through
/// SingletonUnity&lt;GameHelperManager&gt;.Instance. The dialog, hand and background are parented
/// under this transform once created, so they are reused across steps rather than created per step.
/// </summary>
public class GameHelperManager : SingletonUnity<GameHelperManager>
{
    /// <summary>
    /// Tutorial steps. ShowHelpState sets the first look of each step it has a case for, and
    /// UpdateHelpState moves only some of them on. A step missing from UpdateHelpState keeps the
    /// look ShowHelpState gave it until the next call. ATTACK_HELP_TIPS has no ShowHelpState case
    /// and is passed to InitDialog by ShowAttack.
    /// </summary>
    public enum HELPINDEXSTATE
    {
        TRUCK_START_SHOW_STATE,
        TRUCK_SHOW_CASE_STATE,
        TRUCK_LOOK_TURN_STATE,
        TRUCK_SHOT_STATE,
        TRUCK_SHOT_NEXT_STATE,
        TRUCK_SHOT_WON_STATE,
        TRUCK_SHOT_FAIL_STATE,
        SHOT_STATE_CLICK_STATE,
        SHOT_STATE_RETURN_MAIN_HUNTING_MENU_STATE,
        SHOT_STATE_GO_WEAPON_STORE_STATE,
        SHOT_STATE_SELECT_TYPE_STATE,
        SHOT_STATE_BUY_WEAPON_STATE,
        SHOT_STATE_EQUIP_WEAPON_STATE,
        SHOT_STATE_EQUIP_WEAPON_RETURN_STATE,
        SHOT_STATE_EQUIP_WEAPON_RETURN_2_STATE,
        SHOT_STATE_EQUIP_WEAPON_GO_HUNTING_STATE,
        SHOT_STATE_SELECT_MISSSION_STATE,
        SHOT_STATE_OPEN_SIGHT_STATE,
        SHOT_STATE_SHOT_STATE,
        SHOT_STATE_OK_STATE,
        CHANGE_MISSION_TIPS_STATE,
        THERMAL_STATE_GIVE_TIPS,
        THERMAL_STATE_CLICK_THERMAL,
        THERMAL_STATE_OPEN_SIGHT_STATE,
        THERMAL_STATE_SHOT_STATE,
        THERMAL_STATE_GO_WEAPON_STATE,
        THERMAL_STATE_GO_TVG_STATE,
        STUN_GRENADE_STATE,
        BATTERY_USE_TIPS,
        ATTACK_HELP_TIPS,
        UPGRADE_HELP_TIPS_ONE,
        UPGRADE_HELP_TIPS_TWO,
    }

    public enum GameState
    {
        BASE_STATE = 0,
        BUY_WEAPON_STATE = 1,
        USE_THERMAL_STATE = 2,
    }

    /// <summary>
    /// Keys for the persisted tutorial flags read by GetHelperState. NeedStopLevelTime checks
    /// THERMAL_STATE and SHOT_STATE.
    /// </summary>
    public enum HelpState
    {
        TRUCK_STATE,
        SHOT_STATE,
        THERMAL_STATE
    }


    /// <summary>
    /// The step that UpdateHelpState drives. Before the first ShowHelpState call it holds the first
    /// enum member, TRUCK_START_SHOW_STATE, whose UpdateHelpState case is empty, so per-frame work
    /// starts only once a step is chosen.
    /// </summary>
    private HELPINDEXSTATE mCurrentHelpState;
    /// <summary>
    /// Phase within the current step. WAIT_SHOW_DIALOG_STATE counts mWaitCountdown down,
    /// SHOW_DIALOG_STATE is either a one-frame setup or a wait for a tap depending on the step, and
    /// SHOW_HAND is where the handled steps end. IsHelpIndexState reports a step as shown only
    /// outside the two WAIT_ phases.
    /// </summary>
    private INTERNALSTATE mInternalState;

    /// <summary>
    /// Seconds left before a waiting step shows its content. Cases copy it from the waitTime
    /// argument, and UpdateHelpState lowers it by Time.deltaTime each frame. The one- and
    /// two-argument overloads pass 0, so such a step appears in the first frame UpdateHelpState
    /// runs for it.
    /// </summary>
    private float mWaitCountdown;

    /// <summary>
    /// The background's UIWidget, used only for alpha. Its GameObject, used for visibility, is in
    /// mBkGameObject. Both are created together, gated on this field being null.
    /// </summary>
    private UIWidget mBkWidget;
    private GameObject mBkGameObject;

    /// <summary>
    /// Time.time before which a dialog ignores taps. Steps set it to Time.time + 1. For example, a
    /// dialog shown at Time.time 10.0 can be dismissed only on a frame where Time.time exceeds
    /// 11.0. A step that reaches SHOW_DIALOG_STATE without setting it compares against whatever
    /// value an earlier step left.
    /// </summary>
    private float mAccTime;
    private float mWaitTime;
    /// <summary>
    /// Action registered by SetCallBack. Only the THERMAL_STATE_GIVE_TIPS tap invokes it, and that
    /// branch clears it afterwards, so one registration fires at most once.
    /// </summary>
    private Action<HELPINDEXSTATE> OnCallBack;

    /// <summary>
    /// Public, but overwritten with the hand prefab's own UIAnchor when the hand is first created.
    /// In NGUI, relativeOffset is a fraction of the anchor's container, so an x of 0.4 shifts the
    /// hand by 40 percent of the width.
    /// </summary>
    public UIAnchor uiHandsAnchor;
    /// <summary>
    /// Overwritten with the dialog prefab's UIAnchor when the dialog is created. Steps move the
    /// dialog only through its relativeOffset.
    /// </summary>
    public UIAnchor uiHelpDialogAnchor;
    /// <summary>
    /// Horizontal hand offset for the sweeping hand in TRUCK_LOOK_TURN_STATE and in mType case 2.
    /// It falls from 0.2 at 0.4 per second and jumps back to 0.2 once it reaches -0.2, so one sweep
    /// takes about one second.
    /// </summary>
    private float mHandOffset;


    /// <summary>
    /// Inner phases stored in mInternalState. ShowHelpState picks the first phase for a step, and
    /// UpdateHelpState moves it forward.
    /// </summary>
    public enum INTERNALSTATE
    {
        WAIT_SHOW_DIALOG_STATE,
        WAIT_SHOW_HAND_STATE,
        SHOW_DIALOG_STATE,
        SHOW_HAND,
    }

    /// <summary>
    /// HelpDialog component of the dialog prefab. It is created on first use by ShowHelpState or
    /// ShowAttack, and InitDialog on it sets up the step's dialog.
    /// </summary>
    private HelpDialog mHelpDialog;
    /// <summary>
    /// Hand prefab instance. It is created by ShowHelpState or ShowAttack, and SetHandEnable moves
    /// and toggles it.
    /// </summary>
    private GameObject mHandGameObject;

    /// <summary>
    /// UIHelpHand component of the hand, used only by the mType tap cases in Update.
    /// </summary>
    private UIHelpHand mHelpHand;
    /// <summary>
    /// Selects the case in Update's integer switch. It starts at -1 here and in Awake, which
    /// matches no case. Only Awake assigns it in this class, so any other value arrives through
    /// this public field.
    /// </summary>
    public int mType = -1;
    /// <summary>
    /// 0 while the mType path is waiting for a tap. The tap cases set it to 1 so that they act
    /// once. Every case reads the same field, so after one case fires, a later mType value that
    /// expects 0 no longer reacts.
    /// </summary>
    private int mHandIndex = 0;
    /// <summary>
    /// Cases 7, 12 and 21 of Update stop for the frame whose Time.frameCount equals this value.
    /// </summary>
    private int mFrameCount;

    /// <summary>
    /// Calls base.Awake first so the singleton base finishes its own setup, then sets mType to -1
    /// so Update's integer switch starts on its default.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mType = -1;
    }

    /// <summary>
    /// Passes the question straight to PlayerDataManager. NeedStopLevelTime treats true for
    /// SHOT_STATE or THERMAL_STATE as reason to stop the level timer.
    /// </summary>
    public bool GetHelperState(HelpState helpState)
    {
        return PlayerDataManager.GetGameHelper(helpState);
    }

    /// <summary>
    /// Shows a step with no wait and no fade. A step that starts in WAIT_SHOW_DIALOG_STATE
    /// therefore shows its content on the first UpdateHelpState frame.
    /// </summary>
    public void ShowHelpState(HELPINDEXSTATE helpState)
    {
        ShowHelpState(helpState, 0, 0, false);
    }

    /// <summary>
    /// Same as the one-argument overload, but passes fadeIn on to InitDialog for the steps that
    /// call it at once.
    /// </summary>
    public void ShowHelpState(HELPINDEXSTATE helpState, bool fadeIn)
    {
        ShowHelpState(helpState, 0, 0, fadeIn);
    }

    /// <summary>
    /// True only when helpState is the current step and its phase is past waiting. For example,
    /// after ShowHelpState(TRUCK_SHOT_WON_STATE, 2, 0, false) this returns false for about two
    /// seconds, then true once the countdown ends. A step that started directly in
    /// SHOW_DIALOG_STATE or SHOW_HAND reports true right away.
    /// </summary>
    public bool IsHelpIndexState(HELPINDEXSTATE helpState)
    {
        if (helpState == mCurrentHelpState)
        {
            if (mInternalState != INTERNALSTATE.WAIT_SHOW_DIALOG_STATE && mInternalState != INTERNALSTATE.WAIT_SHOW_HAND_STATE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces any earlier action rather than adding to it. Passing null removes the pending
    /// callback.
    /// </summary>
    public void SetCallBack(Action<HELPINDEXSTATE> action)
    {
        OnCallBack = action;
    }

    /// <summary>
    /// Main entry for a step. It creates any missing overlay prefab, enables the hand anchor, runs
    /// the step's case to set visibility, offsets and phase, and records the step last. The
    /// waitTime argument matters only for cases that copy it into mWaitCountdown.
    /// </summary>
    public void ShowHelpState(HELPINDEXSTATE helpState, float waitTime, float delayTime, bool fadeIn)
    {
        // Each overlay is created once and then reused. The null checks on the stored fields keep
        // repeated calls from creating duplicates.
        if (mHelpDialog == null)
        {
            GameObject helpDialogGameObject = Instantiate(Resources.Load("HelpDialog")) as GameObject;
            mHelpDialog = helpDialogGameObject.GetComponent<HelpDialog>();
            uiHelpDialogAnchor = helpDialogGameObject.GetComponent<UIAnchor>();
            helpDialogGameObject.transform.parent = transform;
            // Setting transform.parent keeps the world scale, so local scale is reset to one to
            // size the prefab in the parent's units.
            helpDialogGameObject.transform.localScale = Vector3.one;
        }
        if (mHandGameObject == null)
        {
            mHandGameObject = Instantiate(Resources.Load("UIHand")) as GameObject;
            mHelpHand = mHandGameObject.GetComponent<UIHelpHand>();
            mHandGameObject.transform.parent = transform;
            mHandGameObject.transform.localScale = Vector3.one;
            uiHandsAnchor = mHandGameObject.GetComponent<UIAnchor>();
            // A newly created hand starts at offset (2, 2). Steps that never set the hand offset
            // keep this value or the last one set.
            uiHandsAnchor.relativeOffset = new Vector2(2f, 2f);
        }
        // The background is gated on mBkWidget alone. The GameObject and widget are assigned
        // together in this block.
        if (mBkWidget == null)
        {
            mBkGameObject = Instantiate(Resources.Load("HelpDialogBk")) as GameObject;
            mBkWidget = mBkGameObject.GetComponent<UIWidget>();
            mBkGameObject.transform.parent = transform;
            mBkGameObject.transform.localScale = Vector3.one;
        }

        // ShowAttack turns the hand anchor off so it can place the hand by local position. This
        // line turns it back on so the offsets set below take effect.
        uiHandsAnchor.enabled = true;

        // Each case sets the starting look for the step: which of dialog, hand and background
        // show, where they are anchored, and the inner state that UpdateHelpState moves on from.
        // mCurrentHelpState is set only after the switch.
        switch (helpState)
        {
            // 战车开火教学
            case HELPINDEXSTATE.TRUCK_START_SHOW_STATE:
                {
                    waitTime = 0;
                    // This case does not toggle the dialog, hand or background, so they keep the
                    // state the previous step or a fresh prefab left them in. UpdateHelpState does
                    // nothing for this step.
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    uiHandsAnchor.relativeOffset = new Vector2(0.38f, -0.45f);
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOW_CASE_STATE:
                {
                    // Visibility is not set here. The first tap after one second hides the dialog
                    // and background and moves the hand to (0.41, -0.5).
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mAccTime = Time.time + 1.0f;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE:
                {
                    // The step waits waitTime seconds, counted down in UpdateHelpState, before the hand
                    // and dialog appear. All three overlays stay hidden until then.
                    mWaitCountdown = waitTime;
                    // Start of the hand sweep. UpdateHelpState resets it to 0.2 again when the
                    // content appears, so the sweep always starts from the right edge of its
                    // range.
                    mHandOffset = 0.2f;
                    uiHandsAnchor.relativeOffset = new Vector2(-2f, -2f);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0.2f, 0.2f);
                    SetBkGameObject(false);
                    SetHandEnable(false);
                    SetDialogEnable(false);
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_STATE:
                {
                    // Dialog and hand show at once, and the phase goes straight to SHOW_HAND.
                    // UpdateHelpState's case for this step is empty, so this layout stays until
                    // the next ShowHelpState call.
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0.1f, -0.3f);
                    uiHandsAnchor.relativeOffset = new Vector2(0.44375f, -0.45f);
                    SetHandEnable(true);
                    SetDialogEnable(true);
                    SetBkGameObject(false);
                    mInternalState = INTERNALSTATE.SHOW_HAND;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_NEXT_STATE:
                {
                    // The phase is not changed here, so mInternalState keeps the previous step's
                    // value, and IsHelpIndexState answers according to that value.
                    SetDialogEnable(true);
                    SetHandEnable(false);
                    SetBkGameObject(false);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(-0.2f, -0.15f);
                    mHelpDialog.InitDialog(helpState, fadeIn);
                    // After two seconds, Wait hides the dialog, hand and background. The step
                    // itself stays current.
                    StartCoroutine(Wait(2));
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_WON_STATE:
                {
                    mWaitCountdown = waitTime;
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                    // The background is active but fully see-through during the wait. UpdateHelpState
                    // raises it to 0.4 when the dialog appears.
                    SetBkAlpha(0.0f);
                    SetBkGameObject(true);
                    SetHandEnable(false);
                    SetDialogEnable(false);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                    // This guard is replaced when the countdown ends, so the one-second tap guard
                    // counts from the moment the dialog appears, not from this call.
                    mAccTime = Time.time + 1.0f;
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_FAIL_STATE:
                {
                    // Same start as TRUCK_SHOT_WON_STATE. The only difference is in
                    // UpdateHelpState: the tap here does not set the background again, which is
                    // already at 0.4 alpha from the end of the countdown.
                    mWaitCountdown = waitTime;
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                    SetBkAlpha(0.0f);
                    SetBkGameObject(true);
                    SetHandEnable(false);
                    SetDialogEnable(false);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                    mAccTime = Time.time + 1.0f;
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_CLICK_STATE:
                {
                    // Starts in SHOW_HAND, so UpdateHelpState's tap branch for this step is not
                    // entered from this call and the hand stays at (-0.15, 0.05).
                    SetHandEnable(true);
                    SetBkGameObject(true);
                    SetDialogEnable(false);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.15f, 0.05f);
                    mInternalState = INTERNALSTATE.SHOW_HAND;
                    mHelpDialog.InitDialog(helpState, fadeIn);

                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_RETURN_MAIN_HUNTING_MENU_STATE:
                {
                    // All three overlays show with the dialog centred. The first tap after one
                    // second hides the dialog and moves the hand to (0.4, -0.48).
                    SetHandEnable(true);
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mAccTime = Time.time + 1.0f;
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0));
                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_GO_WEAPON_STORE_STATE:
                {
                    // Lowers the top menu object to depth 12 before this step. This only works if
                    // that object already has a UIPanel. The field panelGameObject keeps pointing
                    // at it.
                    RemovePanel(SingletonUnity<UITopMenu>.Instance.gameObject_1);
                    // UpdateHelpState has no case for this step, so these overlays stay as set
                    // here until the next ShowHelpState call.
                    SetHandEnable(true);
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.13f, -0.35f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_SELECT_TYPE_STATE:
                {
                    // The background is not toggled here, so it keeps the state of the previous
                    // step.
                    uiHandsAnchor.relativeOffset = new Vector2(0.4045072f, 0.15f);
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0.25f));
                    SetHandEnable(true);
                    SetDialogEnable(true);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_BUY_WEAPON_STATE:
                {
                    // InitDialog prepares this step's dialog, but the dialog stays hidden. Only
                    // the hand and background show.
                    SetDialogEnable(false);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    uiHandsAnchor.relativeOffset = new Vector2(0.4072176f, -0.455274f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_STATE:
                {
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    // The first tap after one second hides the dialog and moves the hand to the
                    // same offset that SHOT_STATE_BUY_WEAPON_STATE uses.
                    mAccTime = Time.time + 1.0f;
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0));
                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_RETURN_STATE:
                {
                    SetDialogEnable(false);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    // Raises the top menu object to panel depth 14. In NGUI, higher panel depths
                    // draw above lower ones, and RemovePanel puts it back to 12. No InitDialog
                    // call is made here because the dialog stays hidden.
                    AddPanel(SingletonUnity<UITopMenu>.Instance.gameObject_1, 14);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.4f, 0.35f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_RETURN_2_STATE:
                {
                    SetDialogEnable(false);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    AddPanel(SingletonUnity<UITopMenu>.Instance.gameObject_1, 14);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.4f, 0.35f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_GO_HUNTING_STATE:
                {
                    // Has no UpdateHelpState case, so the dialog and hand stay until the next
                    // step.
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0.1f, -0.2f));
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_SELECT_MISSSION_STATE:
                {
                    // The first tap after one second sets lockLevel to 1, hides the dialog, raises
                    // the top menu object to depth 14 and points the hand at (-0.4, 0.35).
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    mAccTime = Time.time + 1.0f;
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0));
                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_OPEN_SIGHT_STATE:
                {
                    // The background is hidden, and the dialog and hand show together. No
                    // UpdateHelpState case exists for this step.
                    SetDialogEnable(true);
                    SetBkGameObject(false);
                    SetHandEnable(true);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(-0.11f, -0.3f);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.4f, -0.43f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);

                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_SHOT_STATE:
                {
                    SetDialogEnable(true);
                    SetBkGameObject(false);
                    SetHandEnable(true);
                    // The objects given to SetShotButton are activated here. They are dereferenced
                    // directly, so SetShotButton must have been called before this step.
                    mShotButton.SetActiveRecursively(true);
                    mFireGameObject.SetActiveRecursively(true);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0.1f, -0.3f);
                    uiHandsAnchor.relativeOffset = new Vector2(0.44375f, -0.45f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);

                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_OK_STATE:
                {

                    SetHandEnable(false);
                    SetBkGameObject(true);
                    // The background is activated fully transparent so that UpdateHelpState only
                    // has to raise the alpha when the countdown ends.
                    SetBkAlpha(0.0f);
                    SetDialogEnable(false);
                    // Nothing shows during the wait. When the countdown ends, UpdateHelpState shows the
                    // hand with the background at 0.4 alpha.
                    mWaitCountdown = waitTime;
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                    uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.CHANGE_MISSION_TIPS_STATE:
                {
                    // The first tap after one second hides all three overlays and sets lockLevel
                    // to 0.
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    mAccTime = Time.time + 1.0f;
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0));
                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_GIVE_TIPS:
                {
                    // The first tap after one second hides everything and invokes the callback
                    // registered through SetCallBack.
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetHandEnable(false);
                    mAccTime = Time.time + 1.0f;
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_CLICK_THERMAL:
                {
                    // No background, and no UpdateHelpState case for this step, so dialog and hand
                    // stay up.
                    SetDialogEnable(true);
                    SetBkGameObject(false);
                    SetHandEnable(true);
                    uiHandsAnchor.relativeOffset = new Vector2(0.3f, -0.47f);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0.2f, -0.2f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_OPEN_SIGHT_STATE:
                {
                    // InitDialog is not called here. It is called when the countdown ends, and
                    // even then only the hand is shown.
                    mWaitCountdown = waitTime;
                    SetDialogEnable(false);
                    SetBkGameObject(false);
                    SetHandEnable(false);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.4f, -0.43f);
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE:
                {
                    // InitDialog runs here with the caller's fadeIn and again when the countdown
                    // ends with fadeIn false. The dialog is hidden until the second call.
                    mWaitCountdown = waitTime;
                    SetDialogEnable(false);
                    SetBkGameObject(false);
                    SetHandEnable(false);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(0.1f, -0.3f);
                    uiHandsAnchor.relativeOffset = new Vector2(0.44375f, -0.45f);
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);

                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_GO_WEAPON_STATE:
                {
                    // When the countdown ends, the dialog shows without the hand. The tap then
                    // swaps it for the hand at the same offset (0.4, 0.15).
                    mWaitCountdown = waitTime;

                    SetDialogEnable(false);
                    SetBkGameObject(true);
                    SetBkAlpha(0.0f);
                    SetHandEnable(false);
                    uiHandsAnchor.relativeOffset = new Vector2(0.4f, 0.15f);
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_GO_TVG_STATE:
                {
                    // Neither the dialog nor InitDialog is used. Only the hand over the background
                    // shows, and it stays until the next step.
                    SetDialogEnable(false);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.01f, -0.48f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                }
                break;
            case HELPINDEXSTATE.STUN_GRENADE_STATE:
                {
                    // All three overlays show with the dialog centred. No UpdateHelpState case
                    // exists, so they stay until the next step.
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetHandEnable(true);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.27f, -0.5f);
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0f));
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }

                break;
            case HELPINDEXSTATE.BATTERY_USE_TIPS:
                {
                    // Shown without a background. The Wait(2) below hides everything after two
                    // seconds while the phase stays SHOW_DIALOG_STATE.
                    SetDialogEnable(true);
                    SetBkGameObject(false);
                    SetHandEnable(true);
                    uiHandsAnchor.relativeOffset = new Vector2(-0.15f, -0.5f);
                    uiHelpDialogAnchor.relativeOffset = new Vector2(-0.1f, -0.2f);
                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                    StartCoroutine(Wait(2));
                }

                break;
            case HELPINDEXSTATE.UPGRADE_HELP_TIPS_ONE:
                {
                    // When the countdown ends, the background rises to 0.4 alpha and the hand and
                    // dialog show. UpdateHelpState has no tap branch for this step, so that layout
                    // stays until the next call.
                    mWaitCountdown = waitTime;
                    SetDialogEnable(false);
                    SetBkGameObject(true);
                    SetBkAlpha(0.0f);
                    SetHandEnable(false);
                    uiHandsAnchor.relativeOffset = new Vector2(0.2f, -0.08f);
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0.2f));
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            case HELPINDEXSTATE.UPGRADE_HELP_TIPS_TWO:
                {
                    SetDialogEnable(true);
                    SetBkGameObject(true);
                    SetBkAlpha(0.4f);
                    SetHandEnable(true);
                    uiHandsAnchor.relativeOffset = new Vector2(0.2f, -0.32f);
                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0));
                    // This starts in a wait state, but UpdateHelpState has no case for this step. The
                    // content is already visible because the dialog and hand are enabled above.
                    mInternalState = INTERNALSTATE.WAIT_SHOW_DIALOG_STATE;
                    mHelpDialog.InitDialog(helpState, fadeIn);
                }
                break;
            // Values without a case, such as ATTACK_HELP_TIPS, change only the created prefabs,
            // the hand anchor's enabled flag and mCurrentHelpState.
            default:
                break;
        }
        // Recorded after the switch, so the cases above never see the new step as current.
        // IsHelpIndexState reads this value together with mInternalState.
        mCurrentHelpState = helpState;
    }


    /// <summary>
    /// UpdateHelpState drives the step given by mCurrentHelpState. Wait states count mWaitCountdown down by frame
    /// time. Dialog states move on at the first tap after mAccTime. Some steps advance to
    /// SHOW_HAND, where they stay until ShowHelpState is called again.
    /// </summary>
    void UpdateHelpState()
    {
        // Steps not listed here fall to the default and get no per-frame work.
        switch (mCurrentHelpState)
        {
            // 战车开火教学
            case HELPINDEXSTATE.TRUCK_START_SHOW_STATE:
                {
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOW_CASE_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    // Input.touchCount is above zero on every frame a finger is
                                    // down, while GetMouseButtonDown(0) is true only on the press
                                    // frame. A touch held from before mAccTime therefore dismisses
                                    // the dialog on the first frame after the guard, but a held
                                    // mouse button does not.
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        SetDialogEnable(false);
                                        SetBkGameObject(false);
                                        // Moves the hand to (0.41, -0.5), the same offset that
                                        // mType case 1 uses after its tap.
                                        uiHandsAnchor.relativeOffset = new Vector2(0.41f, -0.5f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                mWaitCountdown -= Time.deltaTime;
                                // A mWaitCountdown of zero or less moves on in the first frame, so a
                                // zero wait only shows up one frame late.
                                if (mWaitCountdown <= 0)
                                {
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                // This phase lasts a single frame. It shows the hand and dialog,
                                // resets the sweep to 0.2, initialises the dialog without fade,
                                // and moves to SHOW_HAND in the same frame.
                                SetHandEnable(true);
                                SetDialogEnable(true);
                                uiHandsAnchor.relativeOffset = new Vector2(0.2f, 0f);
                                mHandOffset = 0.2f;
                                uiHelpDialogAnchor.relativeOffset = new Vector2(0.2f, 0.2f);
                                mHelpDialog.InitDialog(HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE, false);
                                mInternalState = INTERNALSTATE.SHOW_HAND;
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {
                                // Worked example: at 60 frames per second each frame subtracts
                                // about 0.0067. The offset goes from 0.2 to -0.2 in about one
                                // second and then jumps back. If mType case 2 also runs, both
                                // lower the same field, and the sweep takes about half a second.
                                mHandOffset -= Time.deltaTime * 0.4f;
                                if (mHandOffset <= -0.2f)
                                {
                                    mHandOffset = 0.2f;
                                }
                                uiHandsAnchor.relativeOffset = new Vector2(mHandOffset, 0f);
                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_STATE:
                {
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_NEXT_STATE:
                {
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_WON_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                // Worked example with waitTime 1.5: nothing is visible for about
                                // 1.5 seconds. The background then goes to 0.4 alpha, the dialog
                                // and the hand at (1, 1) appear, and a tap counts only after about
                                // 2.5 seconds from the call.
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    mAccTime = Time.time + 1.0f;
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    SetBkGameObject(true);
                                    SetBkAlpha(0.4f);
                                    SetHandEnable(true);
                                    SetDialogEnable(true);
                                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.TRUCK_SHOT_WON_STATE, false);
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        // The background stays active at 0.4 alpha while the
                                        // dialog hides and the hand moves to (0.4, -0.45).
                                        SetBkGameObject(true);
                                        SetBkAlpha(0.4f);
                                        SetDialogEnable(false);
                                        uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.TRUCK_SHOT_FAIL_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                // Same timing as TRUCK_SHOT_WON_STATE. For example, waitTime 0
                                // shows the dialog on the first frame, and the tap counts one
                                // second later.
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    mAccTime = Time.time + 1.0f;
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    SetBkGameObject(true);
                                    SetBkAlpha(0.4f);
                                    SetHandEnable(true);
                                    SetDialogEnable(true);
                                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                                    uiHandsAnchor.relativeOffset = new Vector2(1f, 1f);
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.TRUCK_SHOT_FAIL_STATE, false);
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        // Unlike the won step, the background is left as it is
                                        // here.
                                        SetDialogEnable(false);
                                        uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            // Reached only if the phase is SHOW_DIALOG_STATE. ShowHelpState starts this step in
            // SHOW_HAND, and the tap would restore the same hand offset it already set.
            case HELPINDEXSTATE.SHOT_STATE_CLICK_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        SetDialogEnable(false);
                                        uiHandsAnchor.relativeOffset = new Vector2(-0.15f, 0.05f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {
                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_RETURN_MAIN_HUNTING_MENU_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        SetDialogEnable(false);
                                        // Hand moves to (0.4, -0.48) and stays there, since
                                        // SHOW_HAND does nothing.
                                        uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.48f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_STATE:
                {

                    switch (mInternalState)
                    {

                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        // After the tap the hand points at the same offset used by
                                        // SHOT_STATE_BUY_WEAPON_STATE and mType case 12.
                                        SetDialogEnable(false);
                                        uiHandsAnchor.relativeOffset = new Vector2(0.4072176f, -0.455274f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }

                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_OK_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                // When the countdown ends, only the hand shows over a 0.4
                                // background. The dialog is initialised but stays hidden, and the
                                // later phases of this step do nothing.
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    mAccTime = Time.time + 1.0f;
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    SetBkGameObject(true);
                                    SetBkAlpha(0.4f);
                                    SetHandEnable(true);
                                    SetDialogEnable(false);
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.SHOT_STATE_OK_STATE, false);
                                    uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                                }
                            }
                            break;
                        case INTERNALSTATE.WAIT_SHOW_HAND_STATE:
                            {

                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {

                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;

                    }

                }
                break;
            case HELPINDEXSTATE.CHANGE_MISSION_TIPS_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        // Hides every overlay at once, so nothing of this tip
                                        // remains after the tap.
                                        SetDialogEnable(false);
                                        SetHandEnable(false);
                                        SetBkGameObject(false);
                                        // UITopMenu's lockLevel is set to 0 when this tip is dismissed
                                        // and to 1 in the mission-select steps. Its meaning comes
                                        // from UITopMenu.
                                        SingletonUnity<UITopMenu>.Instance.lockLevel = 0;
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_GIVE_TIPS:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        SetDialogEnable(false);
                                        SetBkGameObject(false);
                                        SetHandEnable(false);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                        // The callback runs after the overlays are hidden and the
                                        // phase is SHOW_HAND, so it sees the step as finished.
                                        if (OnCallBack != null)
                                        {
                                            OnCallBack(HELPINDEXSTATE.THERMAL_STATE_GIVE_TIPS);
                                        }
                                        // Cleared after the call, so an action that registers a
                                        // new callback through SetCallBack from inside the
                                        // callback is removed right away.
                                        OnCallBack = null;


                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {
                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_OPEN_SIGHT_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                // When the countdown ends, only the hand shows, at (-0.4, -0.43).
                                // The dialog is initialised but stays hidden.
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    SetBkGameObject(false);
                                    SetHandEnable(true);
                                    SetDialogEnable(false);
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.THERMAL_STATE_OPEN_SIGHT_STATE, false);
                                    uiHandsAnchor.relativeOffset = new Vector2(-0.4f, -0.43f);
                                }
                            }
                            break;
                        case INTERNALSTATE.WAIT_SHOW_HAND_STATE:
                            {

                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {

                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    SetDialogEnable(true);
                                    SetBkGameObject(false);
                                    SetHandEnable(true);
                                    // Needs the objects passed to SetShotButton. They are
                                    // activated before the dialog is initialised for this step.
                                    NGUITools.SetActive(mFireGameObject, true);
                                    NGUITools.SetActive(mShotButton, true);
                                    uiHelpDialogAnchor.relativeOffset = new Vector2(0.1f, -0.3f);
                                    uiHandsAnchor.relativeOffset = new Vector2(0.44375f, -0.45f);
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE, false);
                                }
                            }
                            break;
                        case INTERNALSTATE.WAIT_SHOW_HAND_STATE:
                            {

                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {


                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.THERMAL_STATE_GO_WEAPON_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                // Example with waitTime 0.5: after about half a second the dialog
                                // shows over a 0.4 background with no hand, and a tap counts after
                                // about 1.5 seconds.
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    mAccTime = Time.time + 1.0f;
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    SetBkGameObject(true);
                                    SetBkAlpha(0.4f);
                                    SetHandEnable(false);
                                    SetDialogEnable(true);
                                    uiHelpDialogAnchor.relativeOffset = new Vector2(0, 0);
                                    uiHandsAnchor.relativeOffset = new Vector2(0.4f, 0.15f);
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.THERMAL_STATE_GO_WEAPON_STATE, false);
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        // The background is set to 0.4 again before being
                                        // activated, so it shows at that alpha whatever an earlier
                                        // step left.
                                        SetHandEnable(true);
                                        SetBkAlpha(0.4f);
                                        SetBkGameObject(true);
                                        SetDialogEnable(false);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;
                                        uiHandsAnchor.relativeOffset = new Vector2(0.4f, 0.15f);

                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }

                }
                break;
            case HELPINDEXSTATE.SHOT_STATE_SELECT_MISSSION_STATE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.SHOW_DIALOG_STATE:
                            {
                                if (Time.time > mAccTime)
                                {
                                    if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                                    {
                                        // lockLevel is set before the top menu object is raised to
                                        // depth 14, and the hand moves to that object.
                                        SingletonUnity<UITopMenu>.Instance.lockLevel = 1;
                                        // Hides the dialog before raising the top menu object, so
                                        // the hand points at that object with no dialog over it.
                                        SetDialogEnable(false);
                                        AddPanel(SingletonUnity<UITopMenu>.Instance.gameObject_1, 14);
                                        uiHandsAnchor.relativeOffset = new Vector2(-0.4f, 0.35f);
                                        mInternalState = INTERNALSTATE.SHOW_HAND;

                                    }
                                }
                            }
                            break;
                        case INTERNALSTATE.SHOW_HAND:
                            {

                            }
                            break;
                    }
                }
                break;
            case HELPINDEXSTATE.UPGRADE_HELP_TIPS_ONE:
                {
                    switch (mInternalState)
                    {
                        case INTERNALSTATE.WAIT_SHOW_DIALOG_STATE:
                            {
                                // Example with waitTime 1: after about one second the background
                                // goes to 0.4 and the hand and dialog show. The mAccTime set here
                                // is not read for this step.
                                mWaitCountdown -= Time.deltaTime;
                                if (mWaitCountdown <= 0)
                                {
                                    mAccTime = Time.time + 1.0f;
                                    mInternalState = INTERNALSTATE.SHOW_DIALOG_STATE;
                                    SetBkGameObject(true);
                                    SetBkAlpha(0.4f);
                                    SetHandEnable(true);
                                    SetDialogEnable(true);
                                    mHelpDialog.InitDialog(HELPINDEXSTATE.UPGRADE_HELP_TIPS_ONE, false);
                                    uiHandsAnchor.relativeOffset = new Vector2(0.2f, -0.08f);
                                    uiHelpDialogAnchor.relativeOffset = (new Vector2(0, 0.2f));
                                }
                            }
                            break;

                    }
                }
                break;
            // Steps handled only in ShowHelpState land here and keep their look.
            default:
                break;
        }
    }


    // 添加到添加界面的panel中
    public void AddPanel(GameObject panelGameObject, int depth)
    {
        // Only one object is tracked as raised. Raising object B while A is tracked lowers A to
        // depth 12 first. Raising the same object again skips that step.
        if (panelGameObject != this.panelGameObject && this.panelGameObject != null)
        {
            RemovePanel(this.panelGameObject);
        }
        this.panelGameObject = panelGameObject;
        // An object without a UIPanel gets one, so its widgets can be drawn at their own depth of
        // 14 instead of under their old panel.
        UIPanel curPanel = panelGameObject.GetComponent<UIPanel>();
        if (curPanel == null)
        {
            curPanel = panelGameObject.AddComponent<UIPanel>();
        }
        curPanel.depth = depth;
        // Marks the panel dirty and tells NGUI the object's parent changed, so its widgets find
        // the new panel and are redrawn at the new depth.
        curPanel.SetDirty();
        NGUITools.MarkParentAsChanged(panelGameObject);
    }

    // 移除
    public void RemovePanel(GameObject panelGameObject)
    {
        // Does nothing for an object without a UIPanel. The panel stays on the object at depth 12,
        // and the tracked panelGameObject field is not cleared.
        UIPanel curPanel = panelGameObject.GetComponent<UIPanel>();
        if (curPanel != null)
        {
            curPanel.depth = 12;
            NGUITools.MarkParentAsChanged(panelGameObject);
        }
    }

    // 移除
    public void RemovePanel(GameObject panelGameObject, int depth)
    {
        // Same as the other RemovePanel overload, but sets the depth passed in instead of 12.
        UIPanel curPanel = panelGameObject.GetComponent<UIPanel>();
        if (curPanel != null)
        {
            curPanel.depth = depth;
            NGUITools.MarkParentAsChanged(panelGameObject);
        }
    }

    /// <summary>
    /// These three getters pass PlayerDataManager's stored tutorial flags through without change.
    /// </summary>
    public bool GetUseBattery()
    {
        return PlayerDataManager.GetHelpUseBattery();
    }

    public bool GetAttackState()
    {
        return PlayerDataManager.GetHelpAttackState();
    }

    public bool GetUseenergyState()
    {
        return PlayerDataManager.GetHelpUseEnergy();
    }

    public bool IsWaitingForTap
    {
        get
        {
            // mHandIndex is only ever set to 1 in this class, so this reads true until the
            // first such tap.
            return mHandIndex == 0 || mHandIndex == 2;
        }
    }

    /// <summary>
    /// Returns PlayerDataManager's tutorial index as stored. It does not read mCurrentHelpState.
    /// </summary>
    public int GetHelperStateIndex()
    {
        return PlayerDataManager.GetGameHelper();
    }

    /// <summary>
    /// Does nothing before the dialog is created. Hiding first moves the dialog 600 units down, so
    /// two hides in a row move it 1200 down. Showing does not move it back, and the dialog's
    /// UIAnchor places it again.
    /// </summary>
    public void SetDialogEnable(bool enable)
    {
        if (mHelpDialog != null)
        {
            if (!enable)
            {
                // The move happens only on hide, before deactivation.
                mHelpDialog.transform.localPosition += Vector3.down * 600f;
            }
            mHelpDialog.gameObject.SetActiveRecursively(enable);
        }
    }

    /// <summary>
    /// Toggles only the background object and its children. Its alpha is kept and set separately by
    /// SetBkAlpha.
    /// </summary>
    public void SetBkGameObject(bool enable)
    {
        if (mBkGameObject != null)
        {
            mBkGameObject.SetActiveRecursively(enable);
        }
    }

    /// <summary>
    /// Alpha 0 leaves the background active but transparent. Steps use this during their wait and
    /// then raise it to 0.4.
    /// </summary>
    public void SetBkAlpha(float alpha)
    {
        if (mBkWidget != null)
        {
            mBkWidget.alpha = alpha;
        }
    }
    /// <summary>
    /// Hides the dialog, hand and background after waitTime seconds of scaled time. Nothing here
    /// stops a running Wait, so a step shown before it ends is hidden when it fires.
    /// </summary>
    IEnumerator Wait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SetDialogEnable(false);
        SetHandEnable(false);
        SetBkGameObject(false);
    }
    /// <summary>
    /// Works like SetDialogEnable. Does nothing before the hand exists. Each hide moves the hand
    /// 600 units down, and showing does not undo that.
    /// </summary>
    public void SetHandEnable(bool enable)
    {
        if (mHandGameObject != null)
        {
            if (!enable)
            {
                mHandGameObject.transform.localPosition += Vector3.down * 600f;
            }
            mHandGameObject.SetActiveRecursively(enable);
        }
    }

    /// <summary>
    /// Shot button and fire object used by SHOT_STATE_SHOT_STATE, THERMAL_STATE_SHOT_STATE and
    /// mType case 21. SetShotButton must run before any of these.
    /// </summary>
    private GameObject mShotButton;
    private GameObject mFireGameObject;
    public void SetShotButton(GameObject shotButton, GameObject fireGameObject)
    {
        mShotButton = shotButton;
        mFireGameObject = fireGameObject;
    }

    /// <summary>
    /// The object last raised by AddPanel. AddPanel lowers it again when a different object is
    /// raised.
    /// </summary>
    private GameObject panelGameObject;
    private GameObject mButtonPanel;
    /// <summary>
    /// Stores the argument in mButtonPanel only. The tracked panelGameObject field keeps its value.
    /// </summary>
    public void SetButtonPanel(GameObject panelGameObject)
    {
        mButtonPanel = panelGameObject;
    }

    /// <summary>
    /// The level timer stops in two cases. One is the shooting tutorial still being active. The
    /// other is a level-mode mission where the thermal tutorial is active, progress equals
    /// PlayerDataManager.ThermalHelpProgress, and performance is not Low.
    /// </summary>
    public bool NeedStopLevelTime()
    {
        // Reads the current level once and reaches this component through its singleton Instance,
        // like any outside caller would.
        var levelData = SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData;
        if (SingletonDontDestoryUnity<GameManger>.Instance.LevelManager.LevelData.missionMode == LevelData.MissionMode.LevelMode)
        {
            if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.THERMAL_STATE))
            {
                // The progress key is the region name joined to the mission mode's enum name. For
                // example, region "North" in LevelMode is looked up as "NorthLevelMode".
                if (PlayerDataManager.GetRegionLevelProgress(levelData.RegionName + levelData.missionMode) == PlayerDataManager.ThermalHelpProgress)
                {
                    if (Singleton<PerformanceManager>.Instance.GetCurrentPerFormanceLevel() != PerformanceManager.PerformanceLevel.Low)
                    {
                        return true;
                    }
                }
            }
        }
        // Checked only when the thermal branch did not return true, so an active shooting tutorial
        // stops the timer in any mission mode.
        if (SingletonUnity<GameHelperManager>.Instance.GetHelperState(GameHelperManager.HelpState.SHOT_STATE))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the dialog's int overload of InitDialog and hides everything after two seconds. The
    /// dialog and its anchor must already exist, since they are used without a null check.
    /// </summary>
    public void ShowTipsNext()
    {
        SetDialogEnable(true);
        SetHandEnable(false);
        uiHelpDialogAnchor.relativeOffset = new Vector2(-0.2f, -0.15f);
        mHelpDialog.InitDialog(30);
        StartCoroutine(Wait(2));
    }

    /// <summary>
    /// A positive waitTime hides the dialog, hand and background after that delay. Zero or less
    /// hides only the dialog and hand, right away.
    /// </summary>
    public void CloseAttack(float waitTime)
    {
        if (waitTime > 0)
        {
            StartCoroutine(Wait(waitTime));
        }
        else
        {
            SetDialogEnable(false);
            SetHandEnable(false);
        }
    }

    /// <summary>
    /// Creates the dialog and hand if missing, but not the background. SetBkGameObject below then
    /// does nothing until ShowHelpState has created it.
    /// </summary>
    public void ShowAttack(Vector3 v3)
    {
        if (mHelpDialog == null)
        {
            GameObject helpDialogGameObject = Instantiate(Resources.Load("HelpDialog")) as GameObject;
            mHelpDialog = helpDialogGameObject.GetComponent<HelpDialog>();
            uiHelpDialogAnchor = helpDialogGameObject.GetComponent<UIAnchor>();
            helpDialogGameObject.transform.parent = transform;
            helpDialogGameObject.transform.localScale = Vector3.one;
        }
        if (mHandGameObject == null)
        {
            mHandGameObject = Instantiate(Resources.Load("UIHand")) as GameObject;
            mHelpHand = mHandGameObject.GetComponent<UIHelpHand>();
            mHandGameObject.transform.parent = transform;
            mHandGameObject.transform.localScale = Vector3.one;
            uiHandsAnchor = mHandGameObject.GetComponent<UIAnchor>();

        }
        // The hand is shown before its position is set, then placed by local position because its
        // anchor is turned off below.
        SetHandEnable(true);
        SetDialogEnable(true);
        SetBkGameObject(false);
        uiHelpDialogAnchor.relativeOffset = new Vector2(0, -0.3f);
        // v3 is a copy, so the caller's vector is unchanged. For example, (100, 200, 0) becomes
        // (110, 165, 0) in the hand parent's local space.
        v3.x += 10;
        v3.y -= 35f;
        // With the anchor off, the local position set next stays in place. The next ShowHelpState
        // call turns the anchor back on.
        uiHandsAnchor.enabled = false;
        mHandGameObject.transform.localPosition = v3;

        mHelpDialog.InitDialog(HELPINDEXSTATE.ATTACK_HELP_TIPS, false);
    }
    /// <summary>
    /// UpdateHelpState runs first every frame. Then the legacy mType switch runs, where -1 (set in Awake)
    /// does nothing. Some cases return early, but that happens after UpdateHelpState has already run.
    /// </summary>
    void Update()
    {

        UpdateHelpState();
        // Cases 0, 1, 4, 5, 6, 7, 12 and 21 act on the first tap while mHandIndex is 0. Case 2
        // sweeps the hand every frame, and any other value does nothing.
        switch (mType)
        {
            case 0:
                {
                    // There is no one-second guard here, unlike UpdateHelpState, so a tap on the
                    // first frame already counts.
                    if (mHandIndex == 0)
                    {
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            uiHandsAnchor.relativeOffset = new Vector2(0.38f, -0.45f);
                            mHandIndex = 1;
                        }
                    }
                }
                break;
            case 1:
                {
                    if (mHandIndex == 0)
                    {
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            uiHandsAnchor.relativeOffset = new Vector2(0.41f, -0.5f);
                            mHandIndex = 1;
                        }

                    }
                }
                break;
            case 2:
                {
                    // Same sweep as TRUCK_LOOK_TURN_STATE. It runs every frame while mType is 2,
                    // whatever the current step is.
                    mHandOffset -= Time.deltaTime * 0.4f;
                    if (mHandOffset <= -0.2f)
                    {
                        mHandOffset = 0.2f;
                    }
                    uiHandsAnchor.relativeOffset = new Vector2(mHandOffset, 0f);
                }
                break;
            // Cases 4 and 5 differ from 0 and 1 in also calling SetBkEnable(true) on the hand
            // component before moving it.
            case 4:
                {
                    if (mHandIndex == 0)
                    {
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            mHelpHand.SetBkEnable(true);
                            uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                            mHandIndex = 1;
                        }

                    }
                }
                break;
            // Identical to case 4.
            case 5:
                {
                    if (mHandIndex == 0)
                    {
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            mHelpHand.SetBkEnable(true);
                            uiHandsAnchor.relativeOffset = new Vector2(0.4f, -0.45f);
                            mHandIndex = 1;
                        }

                    }
                }
                break;
            case 6:
                {
                    if (mHandIndex == 0)
                    {
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            mHelpHand.SetBkEnable(true);
                            uiHandsAnchor.relativeOffset = new Vector2(-0.15f, 0.05f);
                            mHandIndex = 1;
                        }
                    }
                }
                break;
            case 7:
                {
                    if (mHandIndex == 0)
                    {
                        if (mFrameCount == Time.frameCount)
                        {
                            // Return ends Update here, not just this case. UpdateHelpState has already run
                            // by this point.
                            return;
                        }
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            // Mirrors the SHOT_STATE_SELECT_MISSSION_STATE tap, but places the
                            // hand at y 0.32 instead of 0.35 and also calls SetBkEnable on the
                            // hand.
                            SingletonUnity<UITopMenu>.Instance.lockLevel = 1;
                            SetDialogEnable(false);
                            AddPanel(SingletonUnity<UITopMenu>.Instance.gameObject_1, 14);
                            mHelpHand.SetBkEnable(true);
                            uiHandsAnchor.relativeOffset = new Vector2(-0.4f, 0.32f);
                            mHandIndex = 1;
                        }

                    }
                }
                break;
            case 12:
                {
                    if (mHandIndex == 0)
                    {
                        if (mFrameCount == Time.frameCount)
                        {
                            return;
                        }
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            mHelpHand.SetBkEnable(true);
                            // After the tap, the hand uses the offset shared with the buy and
                            // equip weapon steps.
                            uiHandsAnchor.relativeOffset = new Vector2(0.4072176f, -0.455274f);
                            mHandIndex = 1;

                        }

                    }
                }
                break;
            case 21:
                {
                    if (mHandIndex == 0)
                    {
                        if (mFrameCount == Time.frameCount)
                        {
                            return;
                        }
                        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                        {
                            SetDialogEnable(false);
                            mHelpHand.SetBkEnable(true);
                            NGUITools.SetActive(mFireGameObject, true);
                            AddPanel(mShotButton, 14);
                            UIAnchor uIAnchor = mFireGameObject.GetComponent<UIAnchor>();
                            Vector2 anchorOffset = uIAnchor.relativeOffset;
                            anchorOffset.y = 0.35f;
                            uIAnchor.relativeOffset = anchorOffset;
                            NGUITools.SetActive(mFireGameObject, false);
                            uiHandsAnchor.relativeOffset = new Vector2(-0.21f, -0.21f);
                            mHandIndex = 1;
                        }
                    }
                }
                break;
            default:
                break;
        }

    }
}
