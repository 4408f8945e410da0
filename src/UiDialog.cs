/*
 * InitDialog stores both callbacks and the parameters, then shows the object; either button
 * destroys it and calls its callback, if set, with the first parameter, or with null when none
 * were passed.
 */
using System;
using UnityEngine;

/// <summary>
/// Generic yes/no dialog: each button closes it and hands the first parameter to its callback.
/// </summary>
public class UiDialog : MonoBehaviour
{
    public UILabel LabelTitlel;

    private Action<object> yesAction;
    private Action<object> noAction;
    private object[] param;

    public virtual void InitDialog(Action<object> yes, Action<object> no, params object[] p)
    {
        yesAction = yes;
        noAction = no;
        param = p;
        NGUITools.SetActive(gameObject, true);
    }

    public virtual void ClickYes()
    {
        // Unity delays Destroy until the current frame's update ends, so the callback below still
        // runs.
        Destroy(gameObject);
        if (yesAction != null)
        {
            yesAction(GetParam());
        }
    }

    public virtual void ClickNo()
    {
        Destroy(gameObject);
        if (noAction != null)
        {
            noAction(GetParam());
        }
    }

    private object GetParam()
    {
        return param != null && param.Length > 0 ? param[0] : null;
    }
}
