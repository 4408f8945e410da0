// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition): they tick in Update and run onFinished after
// delay plus duration.
using System.Collections.Generic;
using UnityEngine;

public partial class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    /// <summary>The tween whose onFinished is running.</summary>
    public static UITweener current;

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    /// <summary>True: the tween runs on real time and keeps running while the game is paused.</summary>
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime, mFactor;
    float mDirection = 1f;


    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!mStarted) { mStarted = true; mStartTime = time + delay; delta = 0f; }
        if (time < mStartTime) return;
        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
        else OnUpdate(mFactor, false);
    }

    public void Play() => Play(true);
    public void PlayForward() => Play(true);

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
        Update();
    }

    /// <summary>Back to the start of the current direction; the delay counts again from the next play.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }

    protected virtual void OnUpdate(float factor, bool isFinished) { }
}

/// <summary>Fades the widget on the same object from one alpha to another.</summary>
public partial class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : 1f; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = Mathf.Lerp(from, to, factor);
}

/// <summary>Moves the object's local position from one point to another.</summary>
public partial class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }

    protected override void OnUpdate(float factor, bool isFinished) => value = Vector3.Lerp(from, to, factor);
}
