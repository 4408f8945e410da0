/*
 * Fills a shared tutorial dialog with the text for one help step. Both InitDialog overloads first
 * hide otherTipsBk, then write a message either into InfoLabel while hiding tipsObject, or into
 * InfoLabel1 while hiding guideObject. Some steps also raise the UIPanel depth so the dialog draws
 * above lower panels. The enum overload can replay the AlphaAnimalControl fade, while the integer
 * overload never touches it and also covers tips that have no enum case, such as zoom and energy
 * drink. Depth, label color and text stay as they were whenever a case does not write them.
 */
using UnityEngine;

public class HelpDialog : MonoBehaviour
{
    public UILabel InfoLabel;
    public UILabel InfoLabel1;
    public GameObject guideObject;
    public GameObject tipsObject;
    public GameObject bk;
    public GameObject otherTipsBk;
    public UITweener AlphaAnimalControl;

    /// <summary>
    /// otherTipsBk is hidden for every state, and no case in this overload shows it again, so it is
    /// always hidden after a call here. With bFadeIn false the text changes at once and the tween
    /// is left alone.
    /// </summary>
    public void InitDialog(GameHelperManager.HELPINDEXSTATE state, bool bFadeIn)
    {
        // Hidden first so a background shown by integer step 25 or 26 does not carry over into the
        // next tip.
        NGUITools.SetActive(otherTipsBk, false);
        switch (state)
        {
            case GameHelperManager.HELPINDEXSTATE.TRUCK_START_SHOW_STATE:
                {
                    // The opening step uses depth 12, lower than the 15 used by later steps. A
                    // case that sets no depth keeps the last value written: after
                    // TRUCK_SHOW_CASE_STATE (15), TRUCK_LOOK_TURN_STATE stays at 15.
                    GetComponent<UIPanel>().depth = 12;
                    NGUITools.SetActive(tipsObject, false);
                    InfoLabel.text = ("Ok,[65ea37]Apprentice Hunter[-]. So you're ready for your upgrading trial? Bring me back your prey to prove your skills.");
                    // When bFadeIn is true, the fade tween is rewound and replayed so every step
                    // fades in again from the start.
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.TRUCK_SHOW_CASE_STATE:
                {
                    // The target step raises depth to 15, the same value the click, go-hunting and
                    // mission steps use.
                    GetComponent<UIPanel>().depth = 15;
                    NGUITools.SetActive(tipsObject, false);
                    InfoLabel.text = ("This is your target. Be careful, do not break its beautiful angle.");
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.TRUCK_LOOK_TURN_STATE:
                {
                    NGUITools.SetActive(guideObject, false);
                    // Multiplying a Color by 0.5f scales all four channels, alpha included, so
                    // white (1,1,1,1) becomes (0.5,0.5,0.5,0.5): grey at half opacity. Cases that
                    // write InfoLabel1 text without a color keep the last one written.
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Move your finger on the screen.Try to find your target.");
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_STATE:
                {
                    // TRUCK_SHOT_STATE and SHOT_STATE_SHOT_STATE write the same color and text, so
                    // they look identical.
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Aim and shot when you are ready!");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_NEXT_STATE:
                {
                    // Same half-grey InfoLabel1 layout as the shot step, with a different message.
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Nice shot! Now bring down another one.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_WON_STATE:
                {
                    // The won and fail results both go to InfoLabel and set no depth, so they keep
                    // the preceding step's depth.
                    InfoLabel.text = ("Well done. You've completed the upgrading trial. Now you may call yourself an [65ea37]Advanced Hunter[-]. Congratulations!");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.TRUCK_SHOT_FAIL_STATE:
                {
                    InfoLabel.text = ("Oops, you almost had it! Concentrate on your target and try again!");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_CLICK_STATE:
                {
                    // This step writes no text. It only raises depth to 15 and hides guideObject,
                    // so both labels keep what an earlier step wrote.
                    GetComponent<UIPanel>().depth = 15;
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_RETURN_MAIN_HUNTING_MENU_STATE:
                {
                    // Starts the store part of the tutorial on InfoLabel; the following store
                    // steps switch to InfoLabel1.
                    InfoLabel.text = ("Yet you need to buy a [65ea37]Rifle[-] for this mission. Let us get one from the [65ea37]Hunting Gear Store[-] now.");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_GO_WEAPON_STORE_STATE:
                {
                    // InfoLabel1 text without a color: after TRUCK_SHOT_STATE it stays half-grey,
                    // and if nothing set the color it keeps the label's own.
                    InfoLabel1.text = ("Tap here to enter Hunting Gear Store.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_SELECT_TYPE_STATE:
                {
                    // Same layout as the store-entry step; only the text differs.
                    InfoLabel1.text = ("To buy a quality rifle is very important for a hunter.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_STATE:
                {
                    NGUITools.SetActive(tipsObject, false);
                    // This case hides tipsObject before writing the text, the reverse of most
                    // InfoLabel cases; the two writes are independent, so the result is the same.
                    InfoLabel.text = ("That's an awesome weapon. Equip it now and finish your task!");
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_EQUIP_WEAPON_GO_HUNTING_STATE:
                {
                    InfoLabel1.text = ("Ready to roll out! Let us shoot something ..less energetic.");
                    NGUITools.SetActive(guideObject, false);
                    // This step sets depth after its label changes, raising the panel to 15 for
                    // the go-hunting prompt.
                    GetComponent<UIPanel>().depth = 15;
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_SELECT_MISSSION_STATE:
                {
                    // Mission selection is one of the InfoLabel steps that also lifts depth to 15.
                    GetComponent<UIPanel>().depth = 15;
                    InfoLabel.text = ("You could sharpen your skills by finish quest in [65ea37]Trials of Hunter[-]!");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_OPEN_SIGHT_STATE:
                {
                    // Sight prompt on InfoLabel1, with guideObject hidden and the color left as it
                    // was.
                    InfoLabel1.text = ("Tap here to bring up your sight.It will make it easier to target the zebra.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.SHOT_STATE_SHOT_STATE:
                {
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Aim and shot when you are ready!");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.CHANGE_MISSION_TIPS_STATE:
                {
                    // Shown on InfoLabel with tipsObject hidden; depth stays as the previous step
                    // left it.
                    InfoLabel.text = ("We got lots of orders from worldwide buyers.Finish the [65ea37]Bounty Huntings[-] if you need [65ea37]more money[-].");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GIVE_TIPS:
                {
                    // First of the thermal steps: the briefing goes to InfoLabel, then the next
                    // two steps switch to half-grey InfoLabel1.
                    InfoLabel.text = ("This mission requires [65ea37]Thermal Vision Goggles a.k.a. TVG[-]. Put it on and get a [65ea37]lung[-] shot.");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_CLICK_THERMAL:
                {
                    InfoLabel1.color = Color.white * 0.5f;
                    // Sets the half-grey color again rather than relying on the briefing step,
                    // which left InfoLabel1 untouched.
                    InfoLabel1.text = ("Tap to active thermal vision to spot organs of the prey.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_SHOT_STATE:
                {
                    InfoLabel1.color = Color.white * 0.5f;
                    // Same half-grey InfoLabel1 layout as the thermal click step.
                    InfoLabel1.text = ("Aim at the [65ea37]Lung[-], get a one shot kill.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.THERMAL_STATE_GO_WEAPON_STATE:
                {
                    // Closes the thermal sequence on InfoLabel with tipsObject hidden.
                    InfoLabel.text = ("OK. By the way, you can keep this [65ea37]TVG[-]. Take a look at it in the Hunting Gear Store.");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.STUN_GRENADE_STATE:
                {
                    // Stun grenade tip on InfoLabel; nothing else about the dialog changes.
                    InfoLabel.text = ("You can use [65ea37]Stun Grenade[-] to stun animals, make the hunt easier.");
                    NGUITools.SetActive(tipsObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.BATTERY_USE_TIPS:
                {
                    // Uses InfoLabel1 without resetting its color and does not show otherTipsBk,
                    // unlike integer step 25, which shows an overheated message with that
                    // background.
                    InfoLabel1.text = ("TVG is overheated. Use Efficient Coolant to make Thermal Vision available immediately.");
                    NGUITools.SetActive(guideObject, false);
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            case GameHelperManager.HELPINDEXSTATE.ATTACK_HELP_TIPS:
                {
                    // Same InfoLabel1 text as integer step 27, with the optional fade added.
                    NGUITools.SetActive(guideObject, false);
                    InfoLabel1.text = ("Tap the button at proper timing to eliminate your target.");
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {
                    }
                }
                break;
            // Both enum values fall through to one case and show the same upgrade text.
            case GameHelperManager.HELPINDEXSTATE.UPGRADE_HELP_TIPS_ONE:
            case GameHelperManager.HELPINDEXSTATE.UPGRADE_HELP_TIPS_TWO:
                {
                    NGUITools.SetActive(guideObject, false);
                    InfoLabel1.text = ("Upgrade your weapon to make the hunt easier.");
                    if (bFadeIn == true)
                    {
                        AlphaAnimalControl.ResetToBeginning();
                        AlphaAnimalControl.PlayForward();
                    }
                    else
                    {

                    }
                }
                break;
            // Any enum value without a case only gets otherTipsBk hidden.
            default:
                break;
        }

    }

    /// <summary>
    /// Follows the same label and depth rules as the enum overload, but never fades. Steps are
    /// sparse: 13, 14, 20, 22, 28, 29, negatives and anything above 30 reach default and only hide
    /// otherTipsBk.
    /// </summary>
    public void InitDialog(int step)
    {
        NGUITools.SetActive(otherTipsBk, false);
        switch (step)
        {
            case 0:
                {
                    // Step 0 matches TRUCK_START_SHOW_STATE, depth 12 included.
                    GetComponent<UIPanel>().depth = 12;
                    NGUITools.SetActive(tipsObject, false);
                    InfoLabel.text = ("Ok,[65ea37]Apprentice Hunter[-]. So you're ready for your upgrading trial? Bring me back your prey to prove your skills.");
                }
                break;
            case 1:
                {
                    // Step 1 matches TRUCK_SHOW_CASE_STATE, including depth 15.
                    GetComponent<UIPanel>().depth = 15;
                    NGUITools.SetActive(tipsObject, false);
                    InfoLabel.text = ("This is your target. Be careful, do not break its' beautiful angle.");
                }
                break;
            case 2:
                {
                    // Steps 2 and 3 both set half-grey before the text, matching the look-turn and
                    // shot enum cases.
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Move your finger on the screen.Try to find your target.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 3:
                {
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Aim and shot when you are ready!");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 4:
                {
                    // Step 4 is the failure message and step 5 the success message, both on
                    // InfoLabel.
                    InfoLabel.text = ("Oops, you almost had it! Concentrate on your target and try again!");
                    NGUITools.SetActive(tipsObject, false);
                }
                break;
            case 5:
                {
                    InfoLabel.text = ("Well done. You've completed the upgrading trial. Now you may call yourself an [65ea37]Advanced Hunter[-]. Congratulations!");
                    NGUITools.SetActive(tipsObject, false);
                }
                break;
            case 6:
                {
                    // Step 6 raises depth to 15 along with the mission text.
                    GetComponent<UIPanel>().depth = 15;
                    InfoLabel.text = ("You could sharpen your skills by finish quest in [65ea37]Trials of Hunter[-]!");
                    NGUITools.SetActive(tipsObject, false);
                }
                break;
            case 7:
                {
                    // Steps 7, 8 and 10 use the same texts as the enum store steps.
                    InfoLabel.text = ("Yet you need to buy a [65ea37]Rifle[-] for this mission. Let us get one from the [65ea37]Hunting Gear Store[-] now.");
                    NGUITools.SetActive(tipsObject, false);
                }
                break;
            case 8:
                {
                    InfoLabel1.text = ("Tap here to enter Hunting Gear Store.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 9:
                {
                    // Steps 9 and 16 share the position text, but only step 9 raises depth.
                    GetComponent<UIPanel>().depth = 15;
                    InfoLabel1.text = ("Tap here and find a suitable position.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 10:
                {
                    InfoLabel1.text = ("To buy a quality rifle is very important for a hunter.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 11:
                {
                    // Step 11 only hides guideObject, so the labels keep whatever the previous
                    // step wrote.
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 12:
                {
                    // Step 12 equips the weapon on InfoLabel.
                    NGUITools.SetActive(tipsObject, false);
                    InfoLabel.text = ("That's an awesome weapon. Equip it now and finish your task!");
                }
                break;
            case 15:
                {
                    // Step 15's text differs from the enum go-hunting case; it sets depth 15 just
                    // the same.
                    InfoLabel1.text = ("Ready to roll out! Let us shoot something!");
                    NGUITools.SetActive(guideObject, false);
                    GetComponent<UIPanel>().depth = 15;
                }
                break;
            case 16:
                {
                    InfoLabel1.text = ("Tap here and find a suitable position.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 17:
                {
                    // Step 17 is the sight prompt for a different target than
                    // SHOT_STATE_OPEN_SIGHT_STATE.
                    InfoLabel1.text = ("Tap here to bring up your sight.It will make it easier to target the oryx.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 18:
                {
                    // Step 18, the zoom tip, exists only in this overload and uses the half-grey
                    // color.
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Slide the zoom button, get a clear vision of your target.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 19:
                {
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Aim and shot when you are ready!");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            case 21:
                {
                    // Step 21 uses InfoLabel with tipsObject hidden, like
                    // CHANGE_MISSION_TIPS_STATE.
                    InfoLabel.text = ("We got lots of orders from wolrdwide buyers.Finish the [65ea37]Bounty Huntings[-] if you need [65ea37]more money[-].");
                    NGUITools.SetActive(tipsObject, false);
                }
                break;
            case 23:
                {
                    // Steps 23 and 24 write InfoLabel1 without a color, so they take it from an
                    // earlier step: after step 19 they stay half-grey.
                    NGUITools.SetActive(guideObject, false);
                    InfoLabel1.text = ("Tap to use Thermal to spot organs of the prey.");
                }
                break;
            case 24:
                {
                    NGUITools.SetActive(guideObject, false);
                    InfoLabel1.text = ("Aim at the Lung, get a one shot kill.");
                }
                break;
            case 25:
                {
                    NGUITools.SetActive(guideObject, false);
                    // Steps 25 and 26 are the only ones that show otherTipsBk, undoing the hide at
                    // the top. SetActiveRecursively(true) also activates its children, and
                    // Invalidate(false) is called on its sprite right after. The background stays
                    // up until either overload is called again.
                    otherTipsBk.SetActiveRecursively(true);
                    otherTipsBk.GetComponent<UISprite>().Invalidate(false);
                    InfoLabel1.text = ("TVG is overheated and needs cooling down before you can use it.");
                }
                break;
            case 26:
                {
                    NGUITools.SetActive(guideObject, false);
                    otherTipsBk.SetActiveRecursively(true);
                    otherTipsBk.GetComponent<UISprite>().Invalidate(false);
                    InfoLabel1.text = ("You can use [65ea37]Energy drink[-] to enhance your ability.");
                }
                break;
            case 27:
                {
                    NGUITools.SetActive(guideObject, false);
                    // Step 27 matches ATTACK_HELP_TIPS apart from the fade.
                    InfoLabel1.text = ("Tap the button at proper timing to eliminate your target.");
                }
                break;
            case 30:
                {

                    // Step 30 shows the same half-grey "Nice shot" text as TRUCK_SHOT_NEXT_STATE.
                    InfoLabel1.color = Color.white * 0.5f;
                    InfoLabel1.text = ("Nice shot! Now bring down another one.");
                    NGUITools.SetActive(guideObject, false);
                }
                break;
            default:
                break;
        }



    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
